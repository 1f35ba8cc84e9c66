using System;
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
    public int Subscriptions;
    MqttServer server;

    public Broker()
    {
        File.WriteAllText(Path.Combine(Data, "localSetting.xml"),
            "<LocalSetting><MqttServer>tcp://127.0.0.1:" + Port + "</MqttServer></LocalSetting>");
        Application.dataPath = Data;
        Start();
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Start()
    {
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

    protected WallTest(Broker broker)
    {
        this.broker = broker;
        Engine.Quit();
        int subscribed = broker.Subscriptions;
        wall = Scene.Build();
        Frames(() => broker.Subscriptions == subscribed + 2);
    }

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

    protected static string Show()
    {
        return Program.Command("show");
    }

    // The line of the nth visible object with that name.
    protected static string Line(string name, int nth = 0)
    {
        return Show().Split('\n').Where(line => line.Trim().Split(' ').ElementAtOrDefault(1) == name).ElementAt(nth);
    }

    protected static void Click(string name, int nth = 0)
    {
        Program.Command("click " + Line(name, nth).Trim().Split(' ')[0]);
    }
}
