/*
 * Captures a share picture for the current room: scene loads fill the background and player head
 * from URLs, and getCatchImg sets the room name and waits for its icon before rendering the
 * virtual camera into a JPG at a fixed cache path that every capture replaces.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Threading.Tasks;
using UniRx;
using System.Collections;

public class CatchImg : MonoBehaviour {
	public Camera virtualCamera;
	public UrlImage mainBgImage;
	public UrlImage userImage;
	public UrlImage produtImage;
	public Text produtName;

	[HideInInspector]
	public string dataPath;  // 保存截图路径
	public static CatchImg Instance = null;

	void Awake () {
		Instance = this;
		dataPath = Application.temporaryCachePath + "/catch.jpg";

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	async void OnSceneLoaded (Scene scene, LoadSceneMode mode) {
		await Task.Delay (System.TimeSpan.FromSeconds (0.5));

		mainBgImage.setUrl (DataStore.serverSetting.gachaImageUrl).forget ();
		userImage.setUrl (DataStore.player.headUrl, false).forget ();
	}

	void OnDestroy() {
		Instance = null;
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	public async Task getCatchImg() {
		produtName.text = Util.trimNewLine (DataStore.currentRoomInfo.name);
		// Awaited, unlike the scene-load images, so the icon is in place before the capture.
		await produtImage.setUrl (DataStore.currentRoomInfo.icon);

		await create ();
	}

	public IEnumerator create() {
		yield return createShareImg ();
	}

	public IEnumerator createShareImg() {
		// Skipping one frame lets the new text apply, and waiting for end of frame lets rendering
		// finish before the camera is read.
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
