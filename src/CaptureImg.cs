/*
 * Produces the invite share picture: after each scene load it fills a background and the player's
 * head from URLs, and getInviteCodeImg writes the player's name and each invite character into
 * text fields, then renders the virtual camera into a JPG in the temporary cache at dataPath.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Threading.Tasks;
using UniRx;
using System.Collections;

public class CaptureImg : MonoBehaviour {
	public Text textUserName;// 玩家姓名
	public Text inviteCodeText;// 邀请码
	public Text[] inviteCodeTextArray;// 邀请码
	public UrlImage imgMainBg;   // 背景图片
	public UrlImage playerHead; // 玩家头像
	public Camera virtualCamera;

	[HideInInspector]
	public string dataPath;  // 保存截图路径
	public static CaptureImg Instance;

	void Awake () {
		Instance = this;
		// Named after the invite code, so each new capture for the same code overwrites the
		// previous file.
		dataPath = Application.temporaryCachePath + "/" + DataStore.player.invite + ".jpg";

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}
		
	async void OnSceneLoaded (Scene scene, LoadSceneMode mode) {
		await Task.Delay (System.TimeSpan.FromSeconds (0.5));

		imgMainBg.setUrl (DataStore.serverSetting.inviteImageUrl).forget ();
		playerHead.setUrl (DataStore.player.headUrl, false).forget ();
	}

	public async Task getInviteCodeImg() {
		textUserName.text = DataStore.player.name + ":";
		inviteCodeText.text = string.Empty;

		// The invite string must be at least as long as the array, since each field takes the
		// character at its own index.
		for (int i = 0; i < inviteCodeTextArray.Length; ++i) {
			inviteCodeTextArray[i].text = DataStore.player.invite[i].ToString ();
		}

		await create ();
	}

	public IEnumerator create() {
		yield return createShareImg ();
	}

	public IEnumerator createShareImg() {
		
		yield return null;

		yield return new WaitForEndOfFrame();
		var imgToSave = Util.getRTImage (this.virtualCamera);

		// 编码为JPG格式
		var bytes = imgToSave.EncodeToJPG();

		// 写到磁盘路径
		File.WriteAllBytes(dataPath, bytes);

		// 销毁texture
		Object.DestroyImmediate (imgToSave);

	}
}
