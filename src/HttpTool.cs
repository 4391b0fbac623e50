/*
 * Sends form-encoded POST requests asynchronously and routes each outcome to per-name success or
 * error callbacks. Post stores the callbacks under the post name, starts the request, and
 * registers a counting action with AdGameObject, which calls its actions every 0.5 seconds. The
 * request stream and response callbacks then run on other threads, and each request ends in a
 * success dispatch, an error dispatch or a timeout abort. The two callback dictionaries are shared
 * state, guarded by one lock and emptied after every dispatch.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BrasaNor;

public class HttpTool
{
    private string _postName;
    private Action _outTimeAct;
    private static HttpTool _instance;
    private Dictionary<string, Action<string>> _errorDictionary = new Dictionary<string, Action<string>>();
    private Dictionary<string, Action<string>> _successDictionary = new Dictionary<string, Action<string>>();

    public static HttpTool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HttpTool();
            }
            return _instance;
        }
    }
    /// <summary>
    /// The address is url, a slash, postName and ".json", so url "base" with postName "config"
    /// targets "base/config.json". A null callback leaves any earlier callback for the same name in
    /// place.
    /// </summary>
    public void Post(string url, string postName, string param, Action<string> errorAction = null, Action<string> successAction = null)
    {
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(url + @"/" + postName + ".json"));
        // Each request carries its own body and timeout action to its callbacks. A second Post
        // with the same postName replaces its callbacks.
        _postName = postName;
        lock (_errorDictionary)
        {
            if (errorAction != null)
            {
                _errorDictionary[postName] = errorAction;
            }
            if (successAction != null)
            {
                _successDictionary[postName] = successAction;
            }
        }
        webRequest.ProtocolVersion = HttpVersion.Version11;
        webRequest.AutomaticDecompression = DecompressionMethods.None;
        webRequest.Method = "POST";
        webRequest.ContentType = "application/x-www-form-urlencoded";
        webRequest.KeepAlive = false;
        webRequest.Proxy = null;
        var timeOut = 0;
        Action outTimeAct = null;
        // Each AdGameObject tick adds one to timeOut. At 30 ticks, about 15 seconds at the 0.5
        // second interval, the request is aborted. outTimeAct is declared before it is assigned so
        // the delegate can pass itself to OnTimeOut.
        outTimeAct = delegate
        {
            timeOut++;
            if (timeOut >= 30)
            {
                OnTimeOut(webRequest, outTimeAct);
            }
        };
        // Only the latest post's timeout action is kept here, and the string overload of
        // OnHttpError removes this one.
        _outTimeAct = outTimeAct;
        webRequest.BeginGetRequestStream(ar => GetRequestStreamCallback(ar, param, outTimeAct), webRequest);
        AdGameObject.Instance.AddAction(outTimeAct);
    }

    void GetRequestStreamCallback(IAsyncResult ar, string param, Action outTimeAct)
    {
        HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
        try
        {
            Stream postStream = request.EndGetRequestStream(ar);
            byte[] bytes = Encoding.UTF8.GetBytes(param);
            postStream.Write(bytes, 0, bytes.Length);
            postStream.Close();
            // The body is the UTF-8 bytes of param, and the response is awaited only after the
            // stream is closed. The same timeout action is passed along so that whichever path
            // ends the request can unregister it.
            request.BeginGetResponse(result => OnRequestServerResponse(result, outTimeAct), request);
        }
        catch (Exception m)
        {
            OnHttpError(request, outTimeAct);
            // The error callbacks have run; the exception is logged, not thrown on the callback
            // thread.
            LogTool.Log(m.Message);
        }
    }

    void OnRequestServerResponse(IAsyncResult ar, Action outTimeAct)
    {
        HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
        try
        {
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar);
            OnResponseReceived(response, request, outTimeAct);
        }
        catch (Exception m)
        {
            // EndGetResponse throws for error status codes and after an abort, so both timeouts
            // and server errors reach the error callbacks here.
            OnHttpError(request, outTimeAct);
            LogTool.Log(m.Message);
        }
    }
    /// <summary>
    /// Success needs both HTTP 200 and a resultCode of 1 in the body; anything else goes to
    /// OnHttpError. A callback is matched when the request URI contains its key, so a URI ending in
    /// "getConfig.json" matches the keys "getConfig" and "Config" alike.
    /// </summary>
    void OnResponseReceived(HttpWebResponse response, HttpWebRequest request, Action outTimeAct)
    {
        AdGameObject.Instance.RemoveAction(outTimeAct);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            var stream = response.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
            string content = sr.ReadToEnd();
            response.Close();
            var json = JSON.Parse(content);
            var data = json["data"];
            Debug.Log(content);

            if ((int)json["resultCode"] == 1)
            {
                // All pending callbacks are dropped after one response, including those for other
                // posts; they are taken before any runs, so a callback that posts again keeps its
                // own.
                foreach (var item in TakeCallbacks(_successDictionary))
                {
                    if (request.RequestUri.ToString().Contains(item.Key))
                    {
                        if (item.Value != null)
                        {
                            // Success callbacks get the JSON text of the body's data node.
                            item.Value(data.ToString());
                        }
                    }
                }
            }
            else
            {
                OnHttpError(request, outTimeAct);
            }
        }
        else
        {
            OnHttpError(request, outTimeAct);
        }
    }
    void OnHttpError(HttpWebRequest request, Action outTimeAct)
    {
        AdGameObject.Instance.RemoveAction(outTimeAct);
        LogTool.Log("HttpError " + request.RequestUri.ToString());
        // The callbacks are taken and both dictionaries cleared before any of them runs, so an
        // error callback that posts again registers its own callbacks anew.
        foreach (var item in TakeCallbacks(_errorDictionary))
        {
            if (request.RequestUri.ToString().Contains(item.Key))
            {
                if (item.Value != null)
                {
                    // Error callbacks from a failed request receive an empty string.
                    item.Value(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Takes an error report as JSON text and reads its interfaceName. It then runs every error
    /// callback whose key occurs in that name, passing the name itself.
    /// </summary>
    void OnHttpError(string request)
    {
        var jsonNode = JSON.Parse(request);
        var interfaceName = (string)jsonNode["interfaceName"];

        AdGameObject.Instance.RemoveAction(_outTimeAct);

        foreach (var item in TakeCallbacks(_errorDictionary))
        {
            if (interfaceName.Contains(item.Key))
            {
                if (item.Value != null)
                {
                    item.Value(interfaceName);
                }
            }
        }
    }
    /// <summary>
    /// Takes the callbacks of one dictionary and clears both, under one lock, since posts and
    /// responses come on different threads.
    /// </summary>
    List<KeyValuePair<string, Action<string>>> TakeCallbacks(Dictionary<string, Action<string>> callbacks)
    {
        lock (_errorDictionary)
        {
            // The pairs are copied before the dictionaries are cleared, so the returned list stays
            // intact while the callbacks run.
            var taken = new List<KeyValuePair<string, Action<string>>>(callbacks);
            _errorDictionary.Clear();
            _successDictionary.Clear();
            return taken;
        }
    }
    void OnTimeOut(HttpWebRequest request, Action outTimeAct)
    {
        AdGameObject.Instance.RemoveAction(outTimeAct);
        LogTool.Log("OnTimeOut " + request.RequestUri.ToString());
        // Aborting makes the pending EndGetRequestStream or EndGetResponse throw, which sends the
        // request through OnHttpError and its error callbacks.
        request.Abort();
    }
}
