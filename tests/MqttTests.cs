/*
 * Drives the scene through the broker. Class data published on the open topic builds the
 * three-person and one-person layouts, a second message replaces the first, and the control topic
 * switches between the layouts. The last test stops and restarts the broker, waits until the
 * client has subscribed again, and then checks that a control message still gets through.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MqttTests : WallTest
{
    public MqttTests(Broker broker) : base(broker) { }

    [Fact]
    public void ClassDataBuildsBothLayouts()
    {
        Load("Science");
        Assert.DoesNotContain(" Loading", Show());
        Assert.Contains("MainTitle_Three \"Science\"", Show());
        Assert.Equal("Science", wall.MainTitle_One.text);
        Assert.Contains("MainTitleBG size (218, 0)", Show());
        Assert.Equal(2, wall.MainButton_One.Count);
        // The two categories in each of the three-person layout's three groups give 6 buttons, and
        // the three Videos tiles in each group give the 9 MovieImage clones below.
        Assert.Equal(6, Count("MainButton(Clone)"));
        Assert.Contains("image TextImage_Click", Line("MainButton(Clone)", 0));
        Assert.Contains("Text \"Videos\"", Show());
        Assert.Equal(wall.TxtColor_Click, wall.mainButtonGroup[2]._button[0].GetComponentInChildren<Text>().color);
        Assert.Equal(9, Count("MovieImage(Clone)"));
        Assert.Contains("Title \"A_very_long_\"", Show());
        Assert.Contains("TitleRest \"video_title\"", Show());
        Assert.Contains("image LeftImage2", Line("LeftImage", 2));
        Assert.Contains("image 320x180", Line("Thumbnail", 0));
        // The second tile's thumbnail file is never written, and its image shows as 8x8 rather
        // than the 320x180 of thumb.png.
        Assert.Contains("image 8x8", Line("Thumbnail", 1));
        // There is one player per media per group: four media (three videos and one page) times
        // three groups gives 12.
        Assert.Equal(12, Count("MediaPlayer(Clone)"));
        Assert.EndsWith("page.html", wall._avproClass[1].avproGroup[1]._media[0].m_VideoPath);
        Assert.DoesNotContain(" OneMod", Show());
        Assert.DoesNotContain("New Game Object", Show());
    }

    [Fact]
    public void SecondMessageReplacesTheFirst()
    {
        Load("Science");
        wall.ChangeMod_One();
        Load("History");
        Assert.DoesNotContain("Science", Show());
        Assert.Equal(2, wall.MainButton_One.Count);
        Assert.Equal(3, Count("MovieImage_One(Clone)"));
        Assert.Equal(12, Count("MediaPlayer(Clone)"));

        // Another shape: "Pages" alone, whose one tile is no column to lay out.
        Click("ChangeMod");
        // The regex removes the whole Videos category, so the published data holds only Pages.
        MqttHelper.instance.Publish("braranor/wall/class/open", Regex.Replace(broker.Json("Geography"), "\\{'Main':'Videos'.*?\\]\\},", ""));
        Loaded("Geography");
        Click("MainButton(Clone)");
        // With a single tile the column is not laid out, so its line carries no position.
        Assert.DoesNotContain(" at ", Line("MovieImage(Clone)"));
    }

    [Fact]
    public void ControlTopicSwitchesLayouts()
    {
        MqttHelper.instance.Publish("braranor/wall/class/control", "{\"mode\":\"0\"}");
        Frames(() => !wall.ThreeMod_Obj.activeSelf);
        Assert.Contains(" OneMod", Show());
        MqttHelper.instance.Publish("braranor/wall/class/control", "{\"mode\":\"1\"}");
        Frames(() => !wall.OneMod_Obj.activeSelf);
        Assert.Contains(" ThreeMod", Show());
    }

    [Fact]
    public void ReconnectsAndResubscribesWhenTheBrokerComesBack()
    {
        int subscribed = broker.Subscriptions;
        broker.Stop();
        Run(0.5);
        broker.Start();
        // Waits until the client has made two more subscriptions than before the broker stopped,
        // the same rise the WallTest constructor waits for at start.
        Frames(() => broker.Subscriptions == subscribed + 2);
        MqttHelper.instance.Publish("braranor/wall/class/control", "{\"mode\":\"0\"}");
        Frames(() => wall.IsOnMod);
    }
}
