/*
 * Sends HTTP requests through UnityWebRequest from a scene singleton and reports each outcome to a
 * callback as a success flag plus text. HttpPost serializes a body with LitJson and handles the
 * reply in the request's completion event. HttpGet is a coroutine that builds a query string,
 * polls once per frame while updating progress, and StartGet starts it after an offline check.
 * Both report the body on status 200 and an error text otherwise.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class HttpRequest : MonoBehaviour
{
    private static HttpRequest Inst;
    public static HttpRequest Instance
    {
        get { return Inst; }
    }
    [HideInInspector]
    public float progress;//进度

    /// <summary>
    /// Last successful response body, overwritten by either request kind.
    /// </summary>
    private string resstr = "";//下载结果


    private void Awake()
    {
        Inst = this;
    }
    //http请求封装接口（类型，方法，路由，数据）
    public void HttpPost<T>(string url, T obj, string method = "POST", Action<bool, string> callback = null) where T : new()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback?.Invoke(false, "网络连接异常");
            return;
        }
        // A null obj gives no body; otherwise LitJson turns it into JSON sent as UTF-8 bytes.
        var requestData = (obj == null ? null : Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(obj)));
        var request = new UnityWebRequest(url, method);
        request.uploadHandler = new UploadHandlerRaw(requestData);//序列化数据
        request.downloadHandler = new DownloadHandlerBuffer();//反序列化数据 

        // The answer is handled on the main thread once the request completes, so the frame goes
        // on during the round trip; this method gives no progress updates.
        request.SendWebRequest().completed += (operation) =>
        {
            if (request.isDone)
            {
                //通过请求对象的responseCode，可以得到请求状态码（返回结果数值）
                if (request.responseCode == 200)
                {
                    resstr = request.downloadHandler.text;
                    callback?.Invoke(true, resstr);
                }
                else
                {
                    UnityEngine.Debug.LogError("http状态码：" + request.responseCode);
                    callback?.Invoke(false, request.error);
                }
            }
            // Disposed inside the callback, after the body has been read and passed on.
            request.Dispose();
        };
    }

    //协程接收请求,Http请求其实是耗时的,所以我们要用异步
    public IEnumerator HttpGet(string url, Dictionary<string, string> getParameDic, string method = "GET", Action<bool, string> callback = null)
    {
        string parame;
        //1.参数拼接
        if (getParameDic == null || getParameDic.Count == 0)
        {
            parame = null;
        }
        else
        {
            var builder = new StringBuilder();
            bool first = true;
            foreach (KeyValuePair<string, string> kv in getParameDic)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    builder.Append('&');
                }
                builder.Append(kv.Key);
                builder.Append('=');
                builder.Append(Uri.EscapeDataString(kv.Value));
            }
            parame = builder.ToString();
        }

        //2.url拼接
        var finalUrl = string.Format("{0}{1}", url, parame);
        //3.发送请求
        var request = new UnityWebRequest(finalUrl, method);
        request.downloadHandler = new DownloadHandlerBuffer();//反序列化数据 
        request.SendWebRequest();
        // Waits one frame per pass, copying the download progress into progress.
        while (!request.isDone)
        {
            progress = request.downloadProgress;
            yield return 1;
        }
       
        //4.返回结果
        if (request.isDone)
        {
            // Only connection errors take this path; other failures fall through to the
            // status-code check below.
            if (request.result == UnityWebRequest.Result.ConnectionError)
            {
                UnityEngine.Debug.Log(request.GetResponseHeader("Content-Length"));
                //下载失败
                callback?.Invoke(false, "下载失败");
                request.Dispose();
                yield return null;
                yield break;
            }
            //通过请求对象的responseCode，可以得到请求状态码（返回结果数值）
            progress = 1f;
            if (request.responseCode == 200)
            {
                resstr = request.downloadHandler.text;
                callback?.Invoke(true, resstr);
            }
            else
            {
                UnityEngine.Debug.LogError("http状态码：" + request.responseCode);
                callback?.Invoke(false, request.error);
            }
        }
        request.Dispose();
    }

    /// <summary>
    /// Fails fast when offline so no coroutine starts; a null callback is skipped here too.
    /// </summary>
    public void StartGet(string url, Dictionary<string, string> getParameDic, string method = "GET", Action<bool, string> callback = null)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback?.Invoke(false, "网络连接异常");
            return;
        }

        StartCoroutine(HttpGet(url, getParameDic, method,callback));
    }
}
