/*
 * Test harness for the wall scene. A Broker fixture runs an MQTT server on a free loopback port
 * and writes a settings file pointing the scene at it, along with small thumbnail and video files,
 * in a temporary data folder. WallTest builds a fresh scene for each test. Tests advance the scene
 * frame by frame through Frames and Run, publish class data with Load, and read or act on the
 * host's text dump of visible objects through Show, Line, Count and Click. The broker's
 * subscription count lets tests wait until the scene's client has subscribed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Server;
using UnityEngine;
using Xunit;

// One broker and one data folder for the whole run: the scene's statics are shared.
[CollectionDefinition("Wall")]
public class WallCollection : ICollectionFixture<Broker> { }

public class Broker : IDisposable
{
    public readonly int Port = FreePort();
    public readonly string Data = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Counted on the server's threads through Interlocked and never reset, so callers compare it
    /// against a value they read earlier.
    /// </summary>
    public int Subscriptions;
    MqttServer server;

    public Broker()
    {
        // Only the MQTT server is set, so the other settings take the defaults seen in
        // LocalSettingTests.
        File.WriteAllText(Path.Combine(Data, "localSetting.xml"),
            "<LocalSetting><MqttServer>tcp://127.0.0.1:" + Port + "</MqttServer></LocalSetting>");
        // Points the scene's data path at this folder, so the settings file above is the one that
        // gets read.
        Application.dataPath = Data;
        File.WriteAllBytes(Path.Combine(Data, "thumb.png"), Png(320, 180));
        File.WriteAllBytes(Path.Combine(Data, "wide.avi"), Avi(1920, 1080));
        File.WriteAllBytes(Path.Combine(Data, "tall.avi"), Avi(400, 1080));
        Start();
    }

    // Class data: "Videos" has three tiles (one thumbnail missing), "Pages" one tile that is no video.
    public string Json(string title)
    {
        // Each D/ prefix becomes the data folder, so the paths point at the files written above;
        // missing.png is never written.
        return ("{'Title':'" + title + "','Datas':[{'Main':'Videos','medias':["
            + "{'title':'Wide_Video','thumbnail':'D/thumb.png','url':'D/wide.avi'},"
            + "{'title':'A_very_long_video_title','thumbnail':'D/missing.png','url':'D/tall.avi'},"
            + "{'title':'Third','thumbnail':'D/thumb.png','url':'D/wide.avi'}]},"
            + "{'Main':'Pages','medias':[{'title':'Page','thumbnail':'D/thumb.png','url':'D/page.html'}]}]}").Replace("D/", Data + "/");
    }

    static byte[] Png(int width, int height)
    {
        byte[] header = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
        // Writes only the signature and the IHDR width and height, which the scene reads as
        // 320x180 in MqttTests. BitConverter gives little-endian bytes on a little-endian host,
        // and Reverse puts them in the big-endian order PNG uses.
        return header.Concat(BitConverter.GetBytes(width).Reverse()).Concat(BitConverter.GetBytes(height).Reverse()).ToArray();
    }

    // An AVI header of 30 frames at 10 a second (3 s), enough for TagLibSharp.
    static byte[] Avi(int width, int height)
    {
        byte[] videoHeader = Chunk("strh", Ascii("vids"), Ints(0, 0, 0, 0, 1, 10, 0, 30, 0, 0, 0, 0, 0));
        byte[] bitmapHeader = Chunk("strf", Ints(40, width, height, 0x180001, 0, 0, 0, 0, 0, 0));
        byte[] aviHeader = Chunk("avih", Ints(100000, 0, 0, 0, 30, 0, 1, 0, width, height, 0, 0, 0, 0));
        return Chunk("RIFF", Ascii("AVI "), Chunk("LIST", Ascii("hdrl"), aviHeader, Chunk("LIST", Ascii("strl"), videoHeader, bitmapHeader)));
    }

    static byte[] Chunk(string id, params byte[][] parts)
    {
        byte[] body = parts.SelectMany(part => part).ToArray();
        // Builds a RIFF chunk: the four-character id, the body length as four bytes from
        // BitConverter, then the body.
        return Ascii(id).Concat(BitConverter.GetBytes(body.Length)).Concat(body).ToArray();
    }

    static byte[] Ints(params int[] values) { return values.SelectMany(BitConverter.GetBytes).ToArray(); }
    static byte[] Ascii(string text) { return System.Text.Encoding.ASCII.GetBytes(text); }

    public static int FreePort()
    {
        // Binds port 0 so the OS picks a free loopback port, then releases the port for the caller
        // to use.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Start()
    {
        // Builds a new server on each call, since Stop disposes the old one; Port stays the same,
        // so the scene can reconnect to it.
        server = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder()
            .WithDefaultEndpoint().WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(Port).Build());
        server.ClientSubscribedTopicAsync += e => { Interlocked.Increment(ref Subscriptions); return Task.CompletedTask; };
        server.StartAsync().Wait();
    }

    public void Stop()
    {
        server.StopAsync().Wait();
        server.Dispose();
    }

    public void Dispose()
    {
        // Quits the last scene before the broker goes away.
        Engine.Quit();
        Stop();
    }
}

// Each test starts a new scene from the host, connected to the broker, and drives it as a user would.
[Collection("Wall")]
public abstract class WallTest
{
    protected readonly Broker broker;
    protected readonly GroupCtrl wall;

    /// <summary>
    /// Quits any earlier scene, notes the subscription count before building the new scene, and
    /// waits for two more subscriptions, so the scene is connected and subscribed before the test
    /// starts.
    /// </summary>
    protected WallTest(Broker broker)
    {
        this.broker = broker;
        Engine.Quit();
        int subscribed = broker.Subscriptions;
        wall = Scene.Build();
        Frames(() => broker.Subscriptions == subscribed + 2);
    }

    /// <summary>
    /// Runs at least one frame, with 10 ms between frames, until the condition holds or the time is
    /// up. It then asserts the condition, so a timeout fails the test.
    /// </summary>
    protected static void Frames(Func<bool> until, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        do
        {
            Engine.Frame();
            Thread.Sleep(10);
        } while (!until() && clock.Elapsed.TotalSeconds < seconds);
        Assert.True(until(), "not reached in " + seconds + " s");
    }

    protected static void Run(double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Uses Frames with a time condition, so frames keep running for the whole span.
        Frames(() => clock.Elapsed.TotalSeconds >= seconds);
    }

    protected void Load(string title)
    {
        MqttHelper.instance.Publish("braranor/wall/class/open", broker.Json(title));
        Loaded(title);
    }

    protected void Loaded(string title)
    {
        // The data is in once the three-person title shows it and the loading panel is hidden.
        Frames(() => wall.MainTitle_Three.text == title && !wall.Loading_Obj.activeSelf);
    }

    protected static string Show()
    {
        return Program.Command("show");
    }

    // The lines of the visible objects with that name.
    static IEnumerable<string> Lines(string name)
    {
        // A line's first word is the object's handle and its second word is its name; lines with
        // fewer than two words never match.
        return Show().Split('\n').Where(line => line.Trim().Split(' ').ElementAtOrDefault(1) == name);
    }

    protected static string Line(string name, int nth = 0)
    {
        return Lines(name).ElementAt(nth);
    }

    protected static int Count(string name)
    {
        return Lines(name).Count();
    }

    protected static void Click(string name, int nth = 0)
    {
        // Clicks, through the host, the handle of the nth visible object with that name; ElementAt
        // throws if there are fewer.
        Program.Command("click " + Line(name, nth).Trim().Split(' ')[0]);
    }
}
