/*
 * Loads class data from StreamingAssets/Video_Info.json, which the constructor writes into the
 * data folder. The data is loaded either by the test button directly or after the web service
 * request answers. When no service listens, the error is logged and loading ends.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

public class WebServiceTests : WallTest
{
    public WebServiceTests(Broker broker) : base(broker)
    {
        Directory.CreateDirectory(Path.Combine(broker.Data, "StreamingAssets"));
        File.WriteAllText(Path.Combine(broker.Data, "StreamingAssets", "Video_Info.json"), broker.Json("From file"));
    }

    void Loaded()
    {
        Loaded("From file");
        // Three Videos tiles in each of three groups give 9.
        Assert.Equal(9, Count("MovieImage(Clone)"));
    }

    [Fact]
    public void TestJsonLoadBuildsBothLayoutsFromVideoInfo()
    {
        Click("TestJsonLoad");
        Loaded();
    }

    [Fact]
    public void GetPlayerInfoAsksTheServiceThenLoadsVideoInfo()
    {
        string service = "http://127.0.0.1:" + Broker.FreePort() + "/";
        using HttpListener listener = new HttpListener();
        listener.Prefixes.Add(service);
        listener.Start();
        // Starts waiting for a request before the click, so the scene's request is not missed.
        Task<HttpListenerContext> asked = listener.GetContextAsync();
        LocalSetting.Default.WebServiceUrl = service + "dice/newstart";
        Click("GetPlayerInfo");
        Assert.True(asked.Wait(5000));
        Assert.Equal("/dice/newstart", asked.Result.Request.Url.AbsolutePath);
        // An empty answer is enough for the scene to go on and read Video_Info.json.
        asked.Result.Response.Close();
        Loaded();
    }

    [Fact]
    public void GetPlayerInfoLogsTheErrorWhenNothingAnswers()
    {
        // Uses a freshly released port with nothing listening, so the request fails.
        LocalSetting.Default.WebServiceUrl = "http://127.0.0.1:" + Broker.FreePort() + "/dice/newstart";
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured to catch the logged error and is restored in finally.
        Console.SetOut(log);
        try
        {
            Click("GetPlayerInfo");
            Frames(() => log.ToString().Contains("[Check] Request Finished with Error!"));
            Assert.False(wall.JsonLoading);
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
