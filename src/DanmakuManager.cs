/*
 * The chat lines that fly across the claw room's video (danmaku): addMessage makes a
 * DanmakuMessage on the freest of a few rows, and the message scrolls and removes itself. The
 * manager also keeps the names of the room's viewers, so that a newcomer is announced once. It
 * sits on the room's page; Instance makes one when nothing holds it.
 */
using System.Collections.Generic;
using RalrerioProj.POSA2.Protocol;
using UnityEngine;

public class DanmakuManager : MonoBehaviour
{
    const int rowCount = 3;
    const float rowHeight = 60f;
    const float safeArea = 20f;
    const float scrollSpeed = 150f;

    static DanmakuManager instance;
    public static DanmakuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("DanmakuManager").AddComponent<DanmakuManager>();
            }
            return instance;
        }
    }

    GameObject prefab;
    readonly List<DanmakuMessage> messages = new List<DanmakuMessage>();
    readonly HashSet<string> names = new HashSet<string>();

    void Awake()
    {
        instance = this;
        prefab = Resources.Load<GameObject>("NewUIPrefabs/GameClow/danmakuMessage");
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    float boundBorder
    {
        get
        {
            var rt = transform as RectTransform;
            return rt != null && rt.rect.width > 0 ? rt.rect.width / 2 : 540f;
        }
    }

    public void addMessage(string message)
    {
        messages.RemoveAll(m => m == null);
        var msg = Util.createGameObjWithPrefab(prefab, transform).GetComponent<DanmakuMessage>();
        msg.setContent(message);
        msg.setColor(message.StartsWith(DataStore.player.name + " :") ? new Color32(255, 230, 80, 255) : new Color32(255, 255, 255, 255));
        msg.setVerticalAPos3D(-rowHeight * freestRow());
        msg.init(boundBorder, safeArea, scrollSpeed);
        messages.Add(msg);
    }

    /// <summary>
    /// The row whose last message has gone furthest left (a row without any first).
    /// </summary>
    int freestRow()
    {
        var tails = new float[rowCount];
        for (int i = 0; i < rowCount; i++)
        {
            tails[i] = float.MinValue;
        }
        for (int i = 0; i < messages.Count; i++)
        {
            int row = Mathf.RoundToInt(-messages[i].textRectTransform.anchoredPosition3D.y / rowHeight);
            if (row >= 0 && row < rowCount)
            {
                tails[row] = Mathf.Max(tails[row], messages[i].getTailPos());
            }
        }
        int best = 0;
        for (int i = 1; i < rowCount; i++)
        {
            if (tails[i] < tails[best])
            {
                best = i;
            }
        }
        return best;
    }

    public void destroyAllMessage()
    {
        foreach (var msg in messages)
        {
            if (msg != null)
            {
                Destroy(msg.gameObject);
            }
        }
        messages.Clear();
    }

    /// <summary>
    /// The viewers on entering a room: remembered without announcing them.
    /// </summary>
    public void setNameListData(ViewerPlayerInfo[] viewers)
    {
        names.Clear();
        foreach (var v in viewers)
        {
            names.Add(v.name);
        }
    }

    /// <summary>
    /// The viewers now: each new name is announced as entering, and the list becomes the new one.
    /// </summary>
    public void checkLogin(ViewerPlayerInfo[] viewers)
    {
        var now = new HashSet<string>();
        foreach (var v in viewers)
        {
            now.Add(v.name);
            if (!names.Contains(v.name))
            {
                addMessage(string.Format("{0} : {1}", v.name, LanguageService.Instance.getFromFile("GAME_CLOW_PLAYER_ENTER", "进入房间")));
            }
        }
        names.Clear();
        names.UnionWith(now);
    }
}
