/*
 * The catch badge: when anyone catches a prize (the lobby's kind-5 marquee), a badge shows who
 * caught what for a few seconds; badges queue and show one at a time. The manager is created on
 * first use and survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CatchShareData
{
    public string nickname;
    public string text;
    public string eggtype;   // the prize's kind, for the badge's picture

    public CatchShareData(string nickname, string text, string eggtype)
    {
        this.nickname = nickname;
        this.text = text;
        this.eggtype = eggtype;
    }
}

public class CatchShareManager : MonoBehaviour
{
    const float showTime = 5f;

    static CatchShareManager instance;
    public static CatchShareManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("CatchShareManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CatchShareManager>();
                var badge = new GameObject("catchShareBadge");
                badge.transform.SetParent(go.transform, false);
                instance.badgeText = badge.AddComponent<Text>();
                badge.SetActive(false);
            }
            return instance;
        }
    }

    Text badgeText;
    readonly Queue<CatchShareData> queue = new Queue<CatchShareData>();
    float hideTime;

    public void AddMessage(CatchShareData data)
    {
        queue.Enqueue(data);
    }

    void Update()
    {
        if (badgeText.gameObject.activeSelf && Time.time < hideTime)
        {
            return;
        }
        if (queue.Count > 0)
        {
            var data = queue.Dequeue();
            badgeText.text = data.nickname + " " + data.text;
            badgeText.gameObject.SetActive(true);
            hideTime = Time.time + showTime;
        }
        else if (badgeText.gameObject.activeSelf)
        {
            badgeText.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
