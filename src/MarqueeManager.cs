/*
 * Queues announcement strings and shows them one at a time on a scrolling banner under the
 * MarqueeRoot object. addMessage only enqueues. Update dequeues at most one message every 10
 * seconds into a MarqueeMessage, which then scrolls on its own. Each message reports its life
 * through liveCount, so the banner background shows only while a message exists. The manager is
 * created lazily by Instance and survives scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarqueeManager : MonoBehaviour {
    private static MarqueeManager _instance = null;
    /// <summary>
    /// Creates the manager on first access. _instance is assigned before init runs, so the Instance
    /// use inside init returns this object instead of recursing.
    /// </summary>
    public static MarqueeManager Instance{
        get{ 
            if(null == _instance){
                var go = new GameObject ();
                DontDestroyOnLoad (go);
                go.name = "MarqueeManager";
                _instance = go.AddComponent<MarqueeManager> ();
                _instance.init ();
            }
            return _instance;
        }
    }
    GameObject prefab;
    private int _liveCount;
    /// <summary>
    /// MarqueeMessage counts this up on enable and down on destroy. Any positive count turns the
    /// root's Image on, and zero turns it off.
    /// </summary>
    public int liveCount {
        get {
            return _liveCount;
        }
        set{
            _liveCount = value;
            enableBg (_liveCount > 0);
        }
    }
    private void init(){
        // Half of the root's width, which MarqueeMessage uses as the edge that messages start from
        // and are destroyed past. An object named MarqueeRoot must exist when Instance is first
        // read.
        MarqueeManager.Instance.boundBorder = GameObject.Find ("MarqueeRoot").GetComponent<RectTransform> ().rect.width / 2;
        prefab = Resources.Load<GameObject> ("NewUIPrefabs/marqueeMessage");
    }
    Queue<string> messageQueue = new Queue<string> ();
    Queue<MarqueeMessage> freeMarquee = new Queue<MarqueeMessage> ();
	// Update is called once per frame
	void Update () {
        // A new message starts only 10 seconds after the previous one. lastTime moves only when a
        // marquee was obtained, so a missing root just retries next frame.
        if (messageQueue.Count > 0 && Time.time - lastTime > 10f) {
            var freeMarque = getFreeMarqueeMessage ();
            if (null != freeMarque) {
                showMessage (freeMarque);
                lastTime = Time.time;
            }
        }
	}

    public float scrollSpeed = 100;
    public float safeArea;
    public float boundBorder;
    public void addMessage(string message){
        messageQueue.Enqueue (message);
    }
    private Transform getMarqueeRoot(){
        var root = GameObject.FindWithTag ("MarqueeRoot");
        if (null != root) {
            return root.transform;
        }
        return null;
    }
    float lastTime;
    private void showMessage(MarqueeMessage marqueeMessage){
        marqueeMessage.reset ();
        marqueeMessage.setContent (messageQueue.Dequeue ());
        marqueeMessage.gameObject.SetActive (true);
    }
    private void enableBg(bool enable){
        var root = getMarqueeRoot ();
        if (root) {
            var image = root.GetComponent<Image> ();
            if (null != image) {
                image.enabled = enable;
            }
        }
    }
    private MarqueeMessage getFreeMarqueeMessage(){
        var root = getMarqueeRoot ();
        MarqueeMessage message = null;
        if (null != root) {
            if (freeMarquee.Count > 0) {
                message = freeMarquee.Dequeue ();
            } else {
                var go = Instantiate (prefab);
                message = go.GetComponent<MarqueeMessage>();
            }
            message.transform.SetParent (root, false);
        }
        return message;
    }
}
