/*
 * GetPlayerInfo sends an HTTP GET to the configured web service URL. On success it starts the load
 * coroutine; errors, aborts and timeouts are only logged. Whatever text it receives, the load
 * coroutine reads Video_Info.json from StreamingAssets and deserializes it into ClassData. It then
 * shares the result with MqttHelper and starts GroupCtrl initialization.
 */
using BestHTTP;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebServiceManager : MonoBehaviour
{
    public static WebServiceManager instance;
    private void Awake()
    {
        instance = this;
    }
    public ClassData list;        //資料結構實體
    public void GetPlayerInfo()
    {
        HTTPRequest request = new HTTPRequest(new System.Uri(LocalSetting.Default.WebServiceUrl), HTTPMethods.Get, OnGetPlayerInfo);
        request.Send();
    }

    void OnGetPlayerInfo(HTTPRequest originalRequest, HTTPResponse resp)
    {
        switch (originalRequest.State)
        {
            case HTTPRequestStates.Finished:
                StartCoroutine(Deserializejson(resp.DataAsText));
                break;
            case HTTPRequestStates.Error:
                Debug.LogError("[Check] Request Finished with Error! " + (originalRequest.Exception != null ? (originalRequest.Exception.Message + "\n" + originalRequest.Exception.StackTrace) : "No Exception"));
                break;
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("[Check] Request Aborted!");
                break;
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("[Check] Connection Timed Out!");
                break;
            case HTTPRequestStates.TimedOut:
                Debug.LogError("[Check] Processing the request Timed Out!");
                break;
        }

    }
    public void TestJsonLoad()
    {
        // Deserializejson does not read its argument, so this just runs the StreamingAssets file
        // load.
        StartCoroutine(Deserializejson("a"));


    }
    private IEnumerator Deserializejson(string JsonValue)
    {
        WWW www = new WWW(Application.streamingAssetsPath + "/Video_Info.json");
        // Suspends the coroutine until the file read has finished.
        yield return www;

        list = JsonConvert.DeserializeObject<ClassData>(www.text);
        // Needs MqttHelper.instance to be set already, which happens in MqttHelper.Start.
        MqttHelper.instance.list = list;
        yield return list;
        GroupCtrl.instance.Startinitialization();
        yield return new WaitForSeconds(0.1f);
    }
}
