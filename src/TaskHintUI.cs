/*
 * Fills one task row from a TaskHintData: the name, a reward with a plus sign and the progress.
 * When progress reaches amount, the row shows the done mark, hides the progress text and fades
 * four texts to half alpha.
 */
using MessagePack;
using UnityEngine;
using UnityEngine.UI;

[MessagePackObject(true)]
public class TaskHintData
{
    public int sort;
    public int type;
    public string mission;
    public int point;
    public double progress;
    public double amount;

    public TaskHintData() { }
}

public class TaskHintUI : MonoBehaviour
{
    public Text textTaskName;
    public Text textPoint;
    public Text textStatus;
    public Text textTitle;
    public GameObject objDone;

    private Color originColor;

    private void Awake()
    {
        // The task name's colour is captured once and becomes the base of the faded colour for all
        // four texts.
        originColor = textTaskName.color;
    }


    public void setByData(TaskHintData data)
    {
        setName(data.mission);
        setPoint(data.point);
        setStatus(data.progress, data.amount);
    }

    private void setName(string name)
    {
        textTaskName.text = name;
    }

    private void setPoint(int point)
    {
        string str = "+" + point;
        textPoint.text = str;
    }

    private void setStatus(double current, double goal)
    {
        bool done = current >= goal;
        objDone.SetActive(done);   // 打勾
        if (!done)
        {
            // Both values are cast to int, which drops fractions; for example, progress 2.7 of 5
            // shows "2/5".
            string str = string.Format("{0}/{1}", (int)current, (int)goal);
            textStatus.text = str;
        }
        else
        {
            // 把字变灰
            textTaskName.color = getCompleteColor();
            textPoint.color = getCompleteColor();
            textStatus.color = getCompleteColor();
            textTitle.color = getCompleteColor();
        }
        textStatus.gameObject.SetActive(!done);
    }

    private Color getCompleteColor()
    {
        return new Color(originColor.r, originColor.g, originColor.b, 0.5f);
    }
}
