/*
 * Plays a replay stream whose URL is the server's replay base URL plus the cached replay path.
 * Each enable or replay-button click hides the replay button, waits half a second, points the
 * stream texture at the URL and starts it; when the stream's break callback fires the replay
 * button returns. Rendering stops on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReplayView : MonoBehaviour 
{
    public RTSPTexture urlStreamTexture;
    public GameObject replayBt_on_group;
    public ButtonBase replayBt_on;
    public GameObject replayBt_off;

    void OnEnable()
    {
        replayBt_on.clickHandler = replayBtClick;
        StartCoroutine(showUrlTexture(DataStore.serverSetting.replayUrl + DataStore.cache.replayUrl));
    }

    void OnDestroy()
    {
        urlStreamTexture.StopRender();
    }

    public IEnumerator showUrlTexture(string url = "")
    {
        replayBt_off.SetActive(true);
        replayBt_on_group.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        urlStreamTexture.ChangeSourceUrl(url);
        urlStreamTexture.replayState = true;
        urlStreamTexture.breakCallback = () =>
        {
            replayBt_off.SetActive(false);
            replayBt_on_group.SetActive(true);
        };

        urlStreamTexture.gameObject.SetActive(true);
        urlStreamTexture.openStreamThenDecode();
    }

    void replayBtClick()
    {
        StartCoroutine(showUrlTexture(DataStore.serverSetting.replayUrl + DataStore.cache.replayUrl));
    }
	
}
