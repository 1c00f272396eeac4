/*
 * Downloads an image from a URL into a UI Image, showing a default image and an optional loading
 * effect in the meantime. setUrl adds the CDN base when asked and skips the work if the URL
 * matches the one already loaded. Otherwise it resets to the default and awaits GetTexture, which
 * retries the request, turns the texture into a sprite and keeps the sprite with its URL as a
 * one-entry cache. The component owns that sprite and texture and destroys them on setDefault and
 * on destroy. Disabling or destroying it discards a pending download's result.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Threading;
using UniRx;
using UniRx.Async;
public class UrlImage : MonoBehaviour
{
    public Image defaultImage;
    public Image targetImage;
    public GameObject loadingEffect;

    /// <summary>
    /// URL of the sprite held in cachedSprite; empty when nothing is cached.
    /// </summary>
    private string cachedUrl = string.Empty;
    private Sprite cachedSprite;
    private RectTransform rectTransform;
    /// <summary>
    /// Only the newest download holds the live source; replacing or cancelling it makes an earlier
    /// download discard its texture when it finishes.
    /// </summary>
    private CancellationTokenSource cts;
    void Awake()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        setDefault();
    }

    void OnDestroy()
    {
        stopGetTextureTask();
        clearCacheSprite();
    }

    void clearCacheSprite()
    {
        cachedUrl = string.Empty;
        if (null != cachedSprite)
        {
            // Detached first so the Image does not keep pointing at a destroyed sprite.
            if (targetImage.sprite == cachedSprite)
            {
                targetImage.sprite = null;
            }
            // The sprite and texture were created at runtime by GetTexture, so they stay in memory
            // unless destroyed here.
            DestroyImmediate(cachedSprite.texture);
            DestroyImmediate(cachedSprite);
            cachedSprite = null;
        }
    }

    void stopGetTextureTask()
    {
        if (null != cts)
        {
            cts.Cancel();
            cts = null;
        }
    }
    void OnDisable() { stopGetTextureTask(); }

    public async Task setUrl(string url, bool fromCdn = true)
    {
        if (String.IsNullOrEmpty(url))
        {
            setDefault();
            return;
        }

        if (fromCdn)
        {
            // For example, a relative path is appended to DataStore.cdn, so the cache comparison
            // below uses the full URL.
            url = DataStore.cdn + url;
        }


        if (url == cachedUrl)
        {
            return;
        }
        setDefault();        
        await GetTexture(url);

    }

    public void setDefault()
    {
        clearCacheSprite();
        if (null != defaultImage)
        {
            defaultImage.enabled = true;
        }
        targetImage.enabled = false;
    }


   


    async static Task<byte[]> openImageAsync(string filePath)
    {
        using (FileStream stream = new FileStream(filePath, FileMode.OpenOrCreate))
        {
            byte[] buffer = new byte[stream.Length];
            await stream.ReadAsync(buffer, 0, buffer.Length);
            return buffer;
        }
    }

    async Task GetTexture(string url)
    {
        if (string.Compare(url, cachedUrl) == 0)
        {
            setSprite(cachedSprite);
            return;
        }
        stopGetTextureTask();
        cts = new CancellationTokenSource();
        var ct = cts.Token;

        Texture2D imgToSave = null;
        bool bDownloaded = false;
        string path = getImagePathByUrl(url);

        showLoadingImg(true);
        // Makes up to 10 attempts, waiting half a second after each network or HTTP error; the
        // first success ends the loop.
        for (int nTryTimes = 0; nTryTimes < 10; ++nTryTimes)
        {
            
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
            await www.Send();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("www.isNetworkError: " + www.isNetworkError + " www.isHttpError: " + www.isHttpError);
                Debug.Log(www.error);
                www.Dispose();
                await Task.Delay(TimeSpan.FromSeconds(0.5));
            }
            else
            {
                imgToSave = ((DownloadHandlerTexture)www.downloadHandler).texture;
                www.Dispose();
                bDownloaded = true;
                break;
            }
        }

        // Cancellation is checked only after the attempts finish, so a replaced or disabled
        // download still runs, but its texture is destroyed instead of shown.
        if (ct.IsCancellationRequested)
        {
            if (null != imgToSave) DestroyImmediate(imgToSave);
            return;
        }


        if (null != imgToSave)
        {
            Rect rect = new Rect(0, 0, imgToSave.width, imgToSave.height);
            // Covers the whole texture, with the pivot at the centre and 100 pixels per unit.
            Sprite sp = Sprite.Create(imgToSave, rect, new Vector2(0.5f, 0.5f), 100);
            setSprite(sp);
            cachedSprite = sp;
            cachedUrl = url;

            if (null != defaultImage)
            {
                defaultImage.enabled = false;
            }
        }

        
    }

    void setSprite(Sprite inputSprite)
    {
        targetImage.sprite = inputSprite;
        targetImage.enabled = true;
        // Stretches this rect to fill its parent with zero offsets.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        if (null != defaultImage)
        {
            defaultImage.enabled = false;
        }

        showLoadingImg(false);
    }

    void showLoadingImg(bool show)
    {
        if (loadingEffect != null)
        {
            loadingEffect.SetActive(show);
        }
    }
    void setImgRectTransform()
    {
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
    }

    string getImagePathByUrl(string url)
    {
        return Application.temporaryCachePath + "/" + getHash(url); 
    }
    string getHash(string url)
    {
        return url.GetHashCode().ToString();
    }
    void flush(Texture2D imgToSave, string filePath)
    {
        byte[] bytes = imgToSave.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);
    }

    
}
