/*
 * Exercises the loaded Science class as a user would: switching categories in both layouts,
 * opening a tile's play page, playing, pausing, muting and leaving it, and switching modes while a
 * video plays. Play pages must size their play button from the video's aspect ratio. A page entry,
 * which is no video, must show no player controls.
 */
using UnityEngine.UI;
using Xunit;

public class PlayTests : WallTest
{
    public PlayTests(Broker broker) : base(broker)
    {
        Load("Science");
    }

    [Fact]
    public void CategoryButtonsInAColumn()
    {
        Click("MainButton(Clone)", 1);
        Assert.Contains("image TextImage_Click", Line("MainButton(Clone)", 1));
        Assert.Contains("image TextImage_Idel", Line("MainButton(Clone)", 0));
        // Only the first group switched to Pages, so its one tile plus the three Videos tiles in
        // each of the other two groups gives 7.
        Assert.Equal(7, Count("MovieImage(Clone)"));
        // The column height follows the tile count: 870 with one tile here, and 1450 with three
        // tiles below.
        Assert.Contains("size (550, 870)", Line("MovieGroup"));
        Click("MainButton(Clone)", 0);
        Assert.Equal(9, Count("MovieImage(Clone)"));
        Assert.Contains("size (550, 1450)", Line("MovieGroup"));
        Assert.Contains("at (0, 580)", Line("MovieImage(Clone)"));
        Assert.True(wall.SR_Snap[0].CanStart);
    }

    [Fact]
    public void CategoryButtonsInOnePersonMode()
    {
        Click("ChangeMod_One");
        Click("MainButton(Clone)", 1);
        Assert.Contains("image TextImage_Click", Line("MainButton(Clone)", 1));
        Assert.Contains("image TextImage_Idel", Line("MainButton(Clone)", 0));
        Assert.Equal(1, Count("MovieImage_One(Clone)"));
        // With one tile the group sits at (910, 0) and horizontal snapping is off; with three
        // tiles that position is dropped and snapping comes back.
        Assert.Contains("MovieGroup_Pos at (910, 0)", Show());
        Assert.False(wall.SR_Snap_X.enabled);
        Click("MainButton(Clone)", 0);
        Assert.Equal(3, Count("MovieImage_One(Clone)"));
        Assert.DoesNotContain("MovieGroup_Pos at", Show());
        Assert.True(wall.SR_Snap_X.enabled);
    }

    [Fact]
    public void TilesOpenTheirPlayPageSizedToTheVideo()
    {
        Click("MovieImage(Clone)", 1);
        // The title is shown without its underscores.
        Assert.Contains("PlayMovieName \"Averylongvideotitle\"", Show());
        Assert.Contains("PlayPage image PlayerPageBG1", Show());
        Assert.Contains("video " + broker.Data + "/tall.avi", Line("MainPlayer"));
        Assert.Same(wall.groupInfo[0].mainPlayer._mediaPlayer, wall.movieBar_Ctrl[0].PlayingPlayer);
        // tall.avi is 400x1080, so a width of 900 gives a height of 900 × 1080 / 400 = 2430.
        Assert.Contains("size (900, 2430)", Line("Player_Btn"));
        Click("Exit");
        Click("MovieImage(Clone)", 0);
        // wide.avi is 1920x1080, so a height of 545 gives a width of 545 × 1920 / 1080 ≈ 968.9.
        Assert.Contains("size (968.9, 545)", Line("Player_Btn"));

        Click("ChangeMod_One");
        Click("MovieImage_One(Clone)", 0);
        Assert.Contains("MovieTitle \"WideVideo\"", Show());
        Assert.Contains("PlayPage image PlayerPageBG_One0", Show());
        // In the one-person layout a height of 710 gives 710 × 1920 / 1080 ≈ 1262.2 wide for the
        // wide video.
        Assert.Contains("size (1262.2, 710)", Line("Play_Btn"));
        Click("Exit");
        Click("MovieImage_One(Clone)", 1);
        // Here a width of 1142 gives 1142 × 1080 / 400 ≈ 3083.4 high for the tall video.
        Assert.Contains("size (1142, 3083.4)", Line("Play_Btn"));
        Assert.Equal(1, Count("SliderBar"));
        Click("Exit");
        Click("MainButton(Clone)", 1);
        Click("MovieImage_One(Clone)");
        Assert.Contains("MovieTitle \"Page\"", Show());
        // The Pages tile points to page.html, and its play page gets none of the playback
        // controls.
        Assert.Equal(0, Count("Play_Btn") + Count("Pause_Btn") + Count("sPlay_Btn") + Count("Voice_Btn") + Count("SliderBar"));
    }

    [Fact]
    public void PlayPauseVoiceAndExit()
    {
        Click("MovieImage(Clone)", 0);
        Click("Player_Btn");
        Assert.Equal(0, Count("Player_Btn"));
        Assert.Equal(1, Count("PauseVideo_Btn"));
        Frames(() => wall.groupInfo[0].SilderBar_Obj.GetComponent<Slider>().value > 0.05f);
        Click("PauseVideo_Btn");
        Assert.Equal(1, Count("Player_Btn"));
        Assert.Equal(0, Count("PauseVideo_Btn"));
        // After a short wait to settle, the slider line must stay the same for another 0.3 s while
        // the video is paused.
        Run(0.05);
        string paused = Line("SilderBar");
        Run(0.3);
        Assert.Equal(paused, Line("SilderBar"));

        Click("Voice_Btn");
        Assert.Contains("image VoiceOff", Line("Voice_Btn"));
        Click("Voice_Btn");
        Assert.Contains("image VoiceOn", Line("Voice_Btn"));
        // The sound is left muted before exit, and reopening the tile must show the slider back at
        // 0 and the sound on again.
        Click("Voice_Btn");
        Click("Exit");
        Assert.Equal(0, Count("PlayPage"));
        Click("MovieImage(Clone)", 0);
        Run(0.05);
        Assert.Contains("slider 0.00", Line("SilderBar"));
        Assert.Contains("image VoiceOn", Line("Voice_Btn"));
    }

    [Fact]
    public void ModeButtonsCloseThePlayPagesAndStopThePlayers()
    {
        Click("MovieImage(Clone)", 0);
        Click("Player_Btn");
        Click("ChangeMod_One");
        Assert.Contains(" OneMod", Show());
        Assert.DoesNotContain(" ThreeMod", Show());
        Click("MovieImage_One(Clone)", 1);
        Click("Play_Btn");
        Assert.Equal(1, Count("Pause_Btn_Video"));
        Run(0.2);
        Click("ChangeMod");
        Assert.Equal(0, Count("PlayPage"));
        // Switching mode stops the player and rewinds it, so its time stays within the first 20
        // ms.
        Assert.InRange(wall.groupInfo[0].mainPlayer._mediaPlayer.Control.GetCurrentTimeMs(), 0f, 20f);
        Click("ChangeMod_One");
        Assert.Equal(0, Count("PlayPage"));
        Assert.InRange(wall.mainMovie._mediaPlayer.Control.GetCurrentTimeMs(), 0f, 20f);
    }
}
