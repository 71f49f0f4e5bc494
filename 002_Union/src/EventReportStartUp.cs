/*
 * Sends tracking events as HTTP GET requests to a fixed endpoint. A lazily created singleton holds
 * the query fields and fills gameId, channel and version with defaults on first access.
 * GetEventReport builds the URL into the shared url field, and GetHttpWebRequest then sends it
 * asynchronously, logging the reply or any error.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public class EventReportStartUp
{
    private static EventReportStartUp instance;

    public long playerId = 0;
    public string channel = "topon";
    public string subChannel = "subChannel";
    public string gameId = "YOUR_GAME_ID";
    /// <summary>
    /// Device id and platform are captured once, when the singleton is constructed.
    /// </summary>
    public string deviceId = SystemInfo.deviceUniqueIdentifier;
    public string deviceType = Application.platform.ToString();
    public string env = "App";
    public string version = "";
    public string url = "";
    public string api = "http://tracking.example/dot/recordMsgOther.php";

    public static EventReportStartUp Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventReportStartUp();
                if (string.IsNullOrEmpty(instance.gameId))
                {
                    instance.gameId = "YOUR_GAME_ID";
                }

                if (string.IsNullOrEmpty(instance.channel))
                {
                    instance.channel = "topon";
                }

                if (string.IsNullOrEmpty(instance.version))
                {
                    // Joins the application version and GameStatic.mainVersion, so "1.2" and 5
                    // give "1.2_5".
                    instance.version = Application.version + "_" + GameStatic.mainVersion;
                }
            }

            return instance;
        }
    }

    //eventId：事件id，eventDes：事件描述
    public void GetEventReport(string eventId, string eventDes)
    {
        // Env is overwritten on every report, so the default "App" is never sent.
        env = "App_android";
        // playerId appears only in the log line below, not in the query.
        url = api +
              "?channel=" + channel +
              "&subChannel=" + subChannel +
              "&gameId=" + gameId +
              "&device=" + deviceId +
              "&deviceType=" + deviceType +
              "&env=" + env +
              "&event=" + eventId +
              "&des=" + eventDes +
              "&client_version=" + version;

        Debug.Log("打点GET请求：渠道：" + channel + "；玩家id：" + playerId + "；设备识别码：" + deviceId + "；设备类型：" + deviceType + "；环境：" + env + "；事件：" + eventId + "；事件描述：" + eventDes);

        // GetHttpWebRequest reads the url field, so it must be set before this call.
        GetHttpWebRequest();
    }

    private void GetHttpWebRequest()
    {
        HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
        httpWebRequest.Method = "GET";
        httpWebRequest.Timeout = 20000;
        // The request is passed as the async state and recovered in the callback to finish the
        // response.
        httpWebRequest.BeginGetResponse(delegate(IAsyncResult ar)
        {
            try
            {
                // Runs on a callback thread; network failures and error status codes surface as
                // exceptions here and are only logged.
                WebResponse responseResult = ((HttpWebRequest) ar.AsyncState).EndGetResponse(ar);
                StreamReader streamReader = new StreamReader(responseResult.GetResponseStream(), Encoding.UTF8);
                string content = streamReader.ReadToEnd();
                streamReader.Close();
                responseResult.Close();
                // Empty bodies produce no log.
                if (content != null && content.Length > 0)
                {
                    Debug.Log("打点GET请求返回：" + content);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("GetHttpWebRequest url：" + httpWebRequest.Address.AbsoluteUri + "\n" + e.Message + "\n" + e.StackTrace);
            }
        }, httpWebRequest);
    }
}
