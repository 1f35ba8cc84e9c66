/*
 * Connects to an MQTT broker and subscribes to two topics. Payloads that arrive in the client
 * callback are passed to Unity's Update loop as flag-and-string pairs. An open payload is
 * deserialized into ClassData and, after a 0.1 second wait, triggers GroupCtrl initialization. A
 * control payload is deserialized into Mode_Info, whose mode string "0" or "1" selects one of two
 * GroupCtrl layouts. Update reopens the connection whenever it is down, and the connection is
 * closed on disable or quit.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class MqttHelper : MonoBehaviour
{
    public static MqttHelper instance;
    private MqttLib.IMqtt _client;

    private string openTopic = "braranor/wall/class/open";
    private string controlTopic = "braranor/wall/class/control";
    private bool isInvoke;
    private bool isInvoke_Mode;
    private string data;
    private string data_Mode;

    public bool FirstLoadDone;
    public ClassData list;        //資料結構實體
    public Mode_Info list_Mode;        //控制模式結構實體
    void Start()
    {
        instance = this;
        // A new GUID as client id makes each run a distinct client to the broker; reading
        // LocalSetting.Default here loads localSetting.xml if it has not been read yet.
        _client = MqttLib.MqttClientFactory.CreateClient(LocalSetting.Default.MqttServer, Guid.NewGuid().ToString(), "YOUR_MQTT_USER", "YOUR_MQTT_PASSWORD",null);
        _client.Connected += _client_Connected;
        _client.ConnectionLost += _client_ConnectionLost;
        _client.PublishArrived += _client_PublishArrived;

        Debug.Log("Client connecting\n");
        _client.Connect(true);
    }

    void OnDisable()
    {
        Stop();
    }

    private void OnApplicationQuit()
    {
        Stop();
    }

    void Update()
    {
        if (!_client.IsConnected)
        { //重連
            // Runs every frame for as long as the client reports it is disconnected.
            _client.Connect(true);
        }
        //Mode控制
        if (isInvoke_Mode)
        {
            // StartCoroutine runs the body up to its first yield at once, so list_Mode already
            // holds this payload when the checks below run; any mode other than "0" or "1" is only
            // logged.
            StartCoroutine(Deserializejson_Mode(data_Mode));
            if (list_Mode != null && list_Mode.mode == "0")
            {
                GroupCtrl.instance.ChangeMod_One();
                Debug.Log("0");
            }
            else if (list_Mode != null && list_Mode.mode == "1")
            {
                GroupCtrl.instance.ChangeMod();
                Debug.Log("1");
            }
            Debug.Log(data_Mode);
            isInvoke_Mode = false;
        }

        //Open
        if (isInvoke)
        {
            Debug.Log(data);
            StartCoroutine(Deserializejson(data));
            isInvoke = false;

        }
    }

    /// <summary>
    /// Only stores the payload and raises a flag, leaving GroupCtrl calls to Update. While an open
    /// payload is still pending, any new message on either topic is dropped. Always returns true.
    /// </summary>
    private bool _client_PublishArrived(object sender, MqttLib.PublishArrivedArgs e)
    {
        if (isInvoke == false)
        {
            if (e.Topic == openTopic)
            {
                data = (string)e.Payload;
                isInvoke = true;
            }
            if (e.Topic == controlTopic)
            {
                data_Mode = (string)e.Payload;
                isInvoke_Mode = true;
            }
        }
        return true;
    }

    private void _client_ConnectionLost(object sender, EventArgs e)
    {
    }

    private void _client_Connected(object sender, EventArgs e)
    {
        Debug.Log("Client connected\n");
        // Subscribing in the Connected handler means the subscriptions are made again after each
        // reconnect from Update.
        _client.Subscribe(openTopic, MqttLib.QoS.FireAndForget);
        _client.Subscribe(controlTopic, MqttLib.QoS.FireAndForget);

    }

    private void Stop()
    {
        if (_client.IsConnected)
        {
            Debug.Log("Client disconnecting\n");

            _client.Disconnect();

            Debug.Log("Client disconnected\n");
        }
    }

    /// <summary>
    /// When the client is disconnected, the message is silently dropped; it is otherwise sent at
    /// fire-and-forget QoS and is not retained.
    /// </summary>
    public void Publish(string topic, string msg)
    {
        if (_client.IsConnected)
        {
            _client.Publish(topic, msg, MqttLib.QoS.FireAndForget, false);
        }
    }
    private IEnumerator Deserializejson(string JsonValue)
    {

        list = JsonConvert.DeserializeObject<ClassData>(JsonValue);
        yield return new WaitForSeconds(0.1f);
        // Runs 0.1 seconds after list is replaced by the new payload.
        GroupCtrl.instance.Startinitialization();
    }
    private IEnumerator Deserializejson_Mode(string JsonValue)
    {

        list_Mode = JsonConvert.DeserializeObject<Mode_Info>(JsonValue);
        yield return new WaitForSeconds(0.1f);
    }
}
