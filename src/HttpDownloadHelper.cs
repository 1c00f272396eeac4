/*
 * Downloads one URL to a local file and reports progress to Unity code. A caller creates the
 * component with createHelper, sets the local path and callback, then calls asyDownload. Response
 * handling and reading run on background threads and only update the shared sizes under m_objLock.
 * checkCallback polls those sizes on the Unity main thread and invokes the callback. A total size
 * of -1 is the shared error flag; equal non-zero total and downloaded sizes mean the download
 * finished.
 */
using UnityEngine;
using System;
using System.Net;
using System.Threading;
using System.IO;
using System.Net.Security;
public class HttpDownloadHelper : MonoBehaviour
{
    public enum DOWNLOAD_STATUS
    {
        NULL = 0,
        DOWNLOADING,
        ERROR,
        FINISHED,
    }

    public delegate void DownloadCallback(DOWNLOAD_STATUS status/*下载状态*/,long lFileSize/*总大小*/,long lDownSize/*下载大小*/,float fPro/*百分比*/);

  

    protected static int g_iIndex = 0;

    HttpWebRequest m_httpRequest;

    protected object m_objLock = new object();

    /// <summary>
    /// 本地文件路径
    /// </summary>
    protected string m_strPath;
    /// <summary>
    /// 下载大小
    /// </summary>
    protected long m_iDownLoadSize;

    /// <summary>
    /// 文件大小
    /// </summary>
    protected long m_iTotalSize;

    /// <summary>
    /// 连接成功
    /// </summary>
    protected bool m_bConnect;
    /// <summary>
    /// 回调函数
    /// </summary>
    protected DownloadCallback m_pDownCallback;

    /// <summary>
    /// 下载状态
    /// </summary>
    protected DOWNLOAD_STATUS m_eStatus;

    public static HttpDownloadHelper createHelper()
    {
        // The static counter gives each helper object a distinct name, for example
        // HttpDownloadHelper_0, then HttpDownloadHelper_1.
        GameObject helperObject = new GameObject("HttpDownloadHelper_"+g_iIndex++);
        HttpDownloadHelper helper = helperObject.AddComponent<HttpDownloadHelper>();
        // Each call adds another handler to the process-wide validation callback; a certificate is
        // accepted only when it has no SslPolicyErrors.
        ServicePointManager.ServerCertificateValidationCallback +=
            (o, certificate, chain, errors) => errors == SslPolicyErrors.None;
        return helper;
    }

    void Awake()
    {
        // Polls every 0.1 s, starting 0.1 s after Awake, so the callback always runs on the main
        // thread rather than on the download threads.
        this.InvokeRepeating("checkCallback", 0.1f, 0.1f);
    }

    public static string sizeHumanReadable(long iSize)
    {
        // The comparisons are strict, so exactly 1024 gives "1024.00B", while 1536 gives 1536/1024
        // = "1.50KB".
        if(iSize>1024*1024*1024)
        {
            return ((float)iSize/1024f/1024f/1024f).ToString("F2")+"GB";
        }
        else if (iSize > 1024 * 1024)
        {
            return ((float)iSize / 1024f / 1024f).ToString("F2") + "MB";
        }
        else if (iSize > 1024)
        {
            return ((float)iSize / 1024f).ToString("F2") + "KB";
        }
        else
            return ((float)iSize).ToString("F2") + "B";
    }

    void checkCallback()
    {
        // Reports only while DOWNLOADING, so once ERROR or FINISHED is set the callback stops
        // firing. When no callback is set, the status never advances.
        if (this.m_eStatus == DOWNLOAD_STATUS.DOWNLOADING && this.m_pDownCallback!=null)
        {
            if (this.m_iTotalSize == -1)
            {
                this.m_eStatus = DOWNLOAD_STATUS.ERROR;
                this.m_pDownCallback(this.m_eStatus, 0, 0, 0);
            }
            else if (this.m_iTotalSize == this.m_iDownLoadSize && this.m_iTotalSize != 0)
            {
                this.m_eStatus = DOWNLOAD_STATUS.FINISHED;
                this.m_pDownCallback(this.m_eStatus, 0,0, 0);
            }
            else if (this.m_iTotalSize != 0)
            {
                long lDown = this.getDownloadSize();
                long lTotal = this.getTotalSize();
                // For example, 512 of 2048 bytes gives fPro = 0.25.
                float fPro=(float)lDown/(float)lTotal;
                this.m_pDownCallback(this.m_eStatus, lTotal, lDown, fPro);
            }
        }
    }

    public void setCallback(DownloadCallback callback)
    {
        this.m_pDownCallback = callback;
    }

    /// <summary>
    /// 设置本地文件路径
    /// </summary>
    /// <param name="fileName"></param>
    public void setLocalFilePath(string fileName)
    {
        this.m_strPath = fileName;
    }

    public void AbortDownload()
    {
        if (m_httpRequest != null)
            m_httpRequest.Abort();
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="url">URL</param>
    public void asyDownload(string url)
    {
        // The status is set before the try block, so a failure inside it still reaches the caller
        // as ERROR through the -1 total.
        this.m_eStatus = DOWNLOAD_STATUS.DOWNLOADING;
        Debug.Log(url);
        try
        {
            // Aborting the previous request makes its pending callbacks throw; the check in
            // responseCallback's catch keeps those failures from marking this new download as
            // failed.
            this.AbortDownload();
                
            m_httpRequest = WebRequest.Create(url) as HttpWebRequest;
            // 新请求已是当前请求：之前请求的大小与其失败不再算数
            lock(this.m_objLock)
            {
                this.m_bConnect = false;
                this.m_iTotalSize = 0;
                this.m_iDownLoadSize = 0;
            }
            IAsyncResult asyncResult = m_httpRequest.BeginGetResponse(new AsyncCallback(responseCallback),
                m_httpRequest);
            // Waits once, for up to 5000 ms, on the response handle; TimeoutCallback then runs on
            // a thread-pool thread.
            ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), 
                m_httpRequest, 5000,true);
           
        }
        catch (System.Exception e)
        {
            Debug.Log("asyDownload: " + e.Message);
            lock(this.m_objLock)
            {
                this.m_iTotalSize = -1;
            }
        }
    }

    private void TimeoutCallback(object state, bool timeout)
    {
        bool bConnect = false;
        lock(this.m_objLock)
        {
            bConnect = this.m_bConnect;
        }
        // timeout is true only if the 5 s elapsed without a response. m_bConnect is set only after
        // a 200 response, so a request that has already connected is not aborted.
        if (timeout && !bConnect)
        { //如果超时，强行终止此次请求.  
            HttpWebRequest request = (HttpWebRequest)state;
            request.Abort();
        } 
    }

    private void responseCallback(IAsyncResult ar)
    {
        try
        {
            // AsyncState is the request object passed to BeginGetResponse, so this handles the
            // request that started this callback even if a newer one replaced m_httpRequest.
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;
            if (request == null)
            {
                lock (this.m_objLock)
                {
                    this.m_iTotalSize = -1;
                }
                return;
            }

            HttpWebResponse response = request.EndGetResponse(ar) as HttpWebResponse;
            // Any status other than 200, including 206, is treated as an error; for many error
            // statuses EndGetResponse throws instead, which ends in the catch.
            if ((int)response.StatusCode != 200)
            {
                response.Close();
                lock (this.m_objLock)
                {
                    m_iTotalSize = -1;
                }
                return;
            }

            lock (this.m_objLock)
            {
                this.m_bConnect = true;
            }
            Debug.Log(this.m_strPath+" status: " + response.StatusCode);
            // The constructor creates or truncates the file at m_strPath, so setLocalFilePath must
            // be called before the response arrives.
            WebReqState state = new WebReqState(m_strPath);
            state.WebResponse = response;

            lock (this.m_objLock)
            {
                // Clamping at 0 keeps -1 reserved as the error flag.
                this.m_iTotalSize = Math.Max(response.ContentLength, 0);//获得文件总大小，未知(-1)时为0，读完再定
                this.m_iDownLoadSize = 0;
            }
            
            Debug.Log("file_size:" + response.ContentLength);
            Stream receiveStream = response.GetResponseStream();  //得到回应流  
            state.m_sOrginalStream = receiveStream;
            readDataCallback(state);
        }
        catch(System.Exception e)
        {
            Debug.Log("responseCallback: "+e.Message);
            lock (this.m_objLock)
            {
                // Only the current request may flag an error; failures of an aborted earlier
                // request are ignored.
                if (ar.AsyncState == this.m_httpRequest)
                    this.m_iTotalSize = -1;
            }
        }
    }

    private void readDataCallback(WebReqState state)
    {
        try
        {
            int iReadCount = 0;
            do
            {
                // Reads synchronously on the thread that ran responseCallback until Read returns 0
                // at end of stream.
                iReadCount=state.m_sOrginalStream.Read(state.m_pBuffer, 0, WebReqState.BufferSize);
                if (iReadCount > 0)
                {
                    state.m_sFileStream.Write(state.m_pBuffer, 0, iReadCount);
                    state.m_sFileStream.Flush();
                    // The lock is needed because the main thread reads this count in checkCallback
                    // while this thread adds to it.
                    lock (m_objLock)
                    {
                        m_iDownLoadSize += iReadCount;
                    }
                }
            } while (iReadCount > 0);
            // With an unknown length, the total is set equal to the bytes read, so checkCallback
            // then reports FINISHED, provided at least one byte arrived.
            if (state.WebResponse.ContentLength == -1)
            {
                lock (m_objLock)
                {
                    m_iTotalSize = m_iDownLoadSize;
                }
            }

            Debug.Log(m_strPath + ":::: success");
        }
        catch (System.Exception e)
        {
            Debug.Log("readDataCallback: "+e.Message);
            lock (this.m_objLock)
            {
                this.m_iTotalSize = -1;
            }
        }
        finally
        {
            // Runs on success and on failure, so the file handle and the response are released
            // either way.
            state.m_sFileStream.Close();
            state.m_sOrginalStream.Close();
            state.WebResponse.Close();
        }
    }

    private void readDataCallback(IAsyncResult ar)
    {
        try
        {

            WebReqState state = ar.AsyncState as WebReqState;
            int iReadCount = state.m_sOrginalStream.EndRead(ar);
            if (iReadCount > 0)
            {
                lock (m_objLock)
                {
                    m_iDownLoadSize += iReadCount;
                }

                //写入本地文件
                state.m_sFileStream.Write(state.m_pBuffer, 0, iReadCount);
                state.m_sFileStream.Flush();

                state.m_sOrginalStream.BeginRead(state.m_pBuffer, 0, WebReqState.BufferSize, new AsyncCallback(readDataCallback), state);
            }
            else
            {
                state.m_sFileStream.Close();
                state.m_sOrginalStream.Close();
                state.WebResponse.Close();
                Debug.Log(m_strPath + ":::: success");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("readDataCallback: " + e.Message);
            lock (this.m_objLock)
            {
                this.m_iTotalSize = -1;
            }
        }
    }

    public long getTotalSize()
    {
        // The read is under the lock so that the 64-bit value written by the download thread is
        // read whole; the -1 initial value is always overwritten.
        long lSize = -1;
        lock(this.m_objLock)
        {
            lSize = this.m_iTotalSize;
        }
        return lSize;
    }

    public long getDownloadSize()
    {
        long lSize = -1;
        lock (this.m_objLock)
        {
            lSize = this.m_iDownLoadSize;
        }
        return lSize;
    }

    public DOWNLOAD_STATUS GetCurStatus()
    {
        // Read without the lock; the value changes only in asyDownload and checkCallback.
        return m_eStatus;
    }
}

/// <summary>
/// Holds the per-response state for one download: a 1024-byte read buffer, the local file, the
/// response stream and the response that owns it.
/// </summary>
internal class WebReqState
{
    public byte[] m_pBuffer;
    public FileStream m_sFileStream;
    public const int BufferSize = 1024;
    public Stream m_sOrginalStream;
    public HttpWebResponse WebResponse;
    public WebReqState(string path)
    {
        m_pBuffer = new byte[BufferSize];
        m_sFileStream=new FileStream(path, FileMode.Create);
    }
}
