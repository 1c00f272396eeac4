/*
 * Shows the local player in slot 0 and the other viewers in the remaining slots, plus a marker
 * when there are more viewers than slots. SetViewers rebuilds slots 1 onward only when an active
 * slot shows a name missing from the incoming list, or when the number of active slots differs
 * from the expected number. The static instance is set in Start and cleared in OnDestroy.
 */
using RalrerioProj.POSA2.Protocol;
using UnityEngine;

public class NewViewersManager : MonoBehaviour
{
    public ViewerPrefab[] userImages;
    public GameObject moreObj;    //「さんか中」用のモデル(Prefabにすると都合が悪い)

    public static NewViewersManager instance;

    void Start()
    {
        instance = this;
        // Slot 0 is always the local player; the rebuild loop starts at index 1 and never touches
        // it.
        userImages[0].SetData(DataStore.player.name, DataStore.player.headUrl);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void SetViewers(ViewerPlayerInfo[] viewerPlayersInfo)
    {
        //とにかく枠の数だけ回る
        //表示されているうちの１つでも違っていたらリセットしてやりなおす
        //全て最初から表示していて、入退室がなかったときも表示されてしまう問題（あえて対策してない）

        //キャラ付け替え処理
        bool resetFlag = false;
        int dispCount = 0;
        // Slot 0 is counted too, so dispCount includes the local player.
        for (int c = 0; c < userImages.Length; c++)
        {
            //アクティブの状態であれば
            if (userImages[c].isActiveAndEnabled)
            {
                dispCount++;
                // With an empty viewer list this loop does not run, and only the count check can
                // trigger a rebuild.
                for (int i = 0; i < viewerPlayersInfo.Length; i++)
                {
                    //名前が違ければ、再描画をする
                    if (userImages[c].strName == viewerPlayersInfo[i].name)
                    {
                        break;
                    }
                    else if (i == viewerPlayersInfo.Length - 1)
                    {
                        resetFlag = true;
                        break;
                    }
                }
            }
        }

        //最初から表示しておいて、1人分だけが表示できない場合
        bool countResetFlag = false;
        // The expected count is the smaller of viewers and slots: with 3 slots and 5 viewers, 3
        // slots should be active; with 2 viewers, 2.
        if (viewerPlayersInfo.Length > userImages.Length)
        {
            if (dispCount != userImages.Length)
            {
                countResetFlag = true;
            }
        }
        else
        {
            if (dispCount != viewerPlayersInfo.Length)
            {
                countResetFlag = true;
            }
        }

        //再描画
        int viewersIndex = 0;
        if (resetFlag || countResetFlag)
        {
            // Example with 4 slots and viewers [me, A, B]: slot 1 skips me and takes A, slot 2
            // takes B, and slot 3 is hidden.
            for (int i = 1; i < userImages.Length; i++)
            {
                if (viewersIndex < viewerPlayersInfo.Length)//空きが最大数以下の時
                {
                    // The local player is skipped only when found at the current index, and at
                    // most once per slot.
                    if (viewerPlayersInfo[viewersIndex].name == DataStore.player.name)
                    {
                        viewersIndex++;
                    }
                    //Viewersの先頭から順に配置していく
                    if (viewersIndex < viewerPlayersInfo.Length)
                    {
                        userImages[i].gameObject.SetActive(true);
                        userImages[i].SetData(viewerPlayersInfo[viewersIndex].name, viewerPlayersInfo[viewersIndex].headUrl);//名前,画像制御
                        viewersIndex++;
                    }
                    else//余り
                    {
                        userImages[i].gameObject.SetActive(false);
                    }
                }
                else//余り
                {
                    userImages[i].gameObject.SetActive(false);
                }
            }
        }

        // The marker appears when viewers outnumber slots, and is toggled only when its state
        // actually changes.
        if (viewerPlayersInfo.Length > userImages.Length)
        {
            if (!moreObj.activeSelf)
            {
                moreObj.SetActive(true);
            }
        }
        else
        {
            if (moreObj.activeSelf)
            {
                moreObj.SetActive(false);
            }
        }
    }

}
