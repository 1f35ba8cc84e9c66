// Stands for the Unity scene file, which is not written: the scene's GameObjects, components,
// prefabs and the inspector's wiring, built in code. Art is blank named sprites.
using System;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// A null parent makes the object a scene root; Engine.Roots lists roots in creation order, so
    /// show prints them in the order Build makes them.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        return made;
    }

    /// <summary>
    /// Makes a child object carrying one component of type T and returns that component; the caller
    /// reaches the object through its gameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Listeners run in the order given here, e.g. a three-person play button calls PlayerMovie(k)
    /// before PlayerMovie_CtrlPauseBtn(k).
    /// </summary>
    static GameObject Button(string name, GameObject parent, params Action[] clicks)
    {
        Button button = Add<Button>(name, parent);
        foreach (Action click in clicks) button.onClick.AddListener(click);
        return button.gameObject;
    }

    /// <summary>
    /// A blank 1x1 texture with a name, so show prints the sprite's name rather than its size.
    /// </summary>
    static Sprite Art(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100);
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Arts(string name)
    {
        // Three variants with suffixes 0 to 2, e.g. LeftImage0, LeftImage1 and LeftImage2, for
        // arrays indexed 0 to 2.
        return new[] { Art(name + "0"), Art(name + "1"), Art(name + "2") };
    }

    // A video tile: child 0 the thumbnail, child 1 the left image holding the title's two lines.
    static GameObject Tile<T>(string name, GameObject parent) where T : Component, new()
    {
        // The tile is a button with no listeners, plus a drag forwarder T that hands its drags to
        // the scroll view above, plus an ImageInfo.
        GameObject tile = Button(name, parent);
        tile.AddComponent<T>();
        tile.AddComponent<ImageInfo>();
        Add<Image>("Thumbnail", tile);
        GameObject label = Add<Image>("LeftImage", tile).gameObject;
        // Creation order sets the child order under LeftImage: TitleRest is child 0 and Title is
        // child 1.
        Add<Text>("TitleRest", label);
        Add<Text>("Title", label);
        return tile;
    }

    static Image VoiceButton(GameObject page, Sprite voiceOn, Action click)
    {
        // The Image goes on the button's own object and starts on the VoiceOn sprite. It is
        // returned so the caller can keep it.
        Image voice = Button("Voice_Btn", page, click).AddComponent<Image>();
        voice.sprite = voiceOn;
        return voice;
    }

    public static GroupCtrl Build()
    {
        // Components added here only wake at the first Engine.Frame, so every field this method
        // sets is in place before GroupCtrl's Awake and Start run.
        GroupCtrl g = Make("GroupCtrl", null).AddComponent<GroupCtrl>();
        Make("MqttHelper", null).AddComponent<MqttHelper>();
        // EventSystem.current is set by its Awake at the first frame, which Program runs before
        // any click or drag.
        Make("EventSystem", null).AddComponent<EventSystem>();
        WebServiceManager web = Make("WebServiceManager", null).AddComponent<WebServiceManager>();
        Button("TestJsonLoad", web.gameObject, web.TestJsonLoad);
        Button("GetPlayerInfo", web.gameObject, web.GetPlayerInfo);

        g.TxtColor_Click = new Color32(255, 255, 255, 255);
        g.TxtColor_Idel = new Color32(120, 120, 120, 255);
        g.TextImage_Click = Art("TextImage_Click");
        g.TextImage_Idel = Art("TextImage_Idel");
        g.MovieImage_LeftImage = Arts("LeftImage");
        g.PlayerPageBGImage = Arts("PlayerPageBG");
        g.PlayerPageBGImage_One = Arts("PlayerPageBG_One");
        g.VoiceOn = Art("VoiceOn");
        g.VoiceOff = Art("VoiceOff");

        GameObject prefabs = Make("Prefabs", null);
        // The inactive root keeps its objects out of show and click, and their scripts get no
        // Awake or Update. Copies keep each object's own active flag, so they wake once placed
        // under an active parent.
        prefabs.SetActive(false);
        g.MainButton_Pre = Button("MainButton", prefabs);
        g.MainButton_Pre.AddComponent<Image>();
        Add<Text>("Text", g.MainButton_Pre);
        g.MovieGroup_Pre = Make("MovieGroup", prefabs);
        g.VideoImage_Pre = Tile<ScrollBar_Ctrl>("MovieImage", prefabs);
        g.VideoImage_Pre_One = Tile<ScrollBar_Ctrl_One>("MovieImage_One", prefabs);
        g.MediaPlayer_Pre = Add<MediaPlayer>("MediaPlayer", prefabs).gameObject;
        // FindGameObjectsWithTag only returns objects active in the hierarchy, so under this tag
        // only active copies are found, never the prefab itself.
        g.MediaPlayer_Pre.tag = "AVPro Media";

        g.OneMod_Obj = Make("OneMod", null);
        GameObject titleBG = Add<Image>("MainTitleBG", g.OneMod_Obj).gameObject;
        g.MainTitle_One = Add<Text>("MainTitle_One", titleBG);
        g.MainButtonGroup_Trans = Make("MainButtonGroup", g.OneMod_Obj).transform;
        g.scrollRect_One = Add<ScrollRect>("ScrollView", g.OneMod_Obj);
        // The one-person scroll view moves only along X; the group scroll views below move only
        // along Y.
        g.scrollRect_One.vertical = false;
        g.SR_Snap_X = g.scrollRect_One.gameObject.AddComponent<ScrollRect_X_Snap>();
        // The snap starts disabled, so its Update does not run until something enables it.
        g.SR_Snap_X.enabled = false;
        g.MovieGroup_Pos = (RectTransform)Make("MovieGroup_Pos", g.scrollRect_One.gameObject).transform;
        g.MainMovieGroup_Trans = g.MovieGroup_Pos;
        GameObject page = g.PlayPage = Add<Image>("PlayPage", g.OneMod_Obj).gameObject;
        g.MovieTitle_One = Add<Text>("MovieTitle", page);
        g.mainMovie = Add<DisplayUGUI>("MainMovie", page);
        // Play_Btn and sPlay_Btn both call PlayerMovie(0). Pause_Btn_Video and Pause_Btn both call
        // PauseMovie(0), and Pause_Btn_Video starts hidden.
        g.Play_Btn = Button("Play_Btn", page, () => g.PlayerMovie(0));
        g.Pause_Btn_Video = Button("Pause_Btn_Video", page, () => g.PauseMovie(0));
        g.Pause_Btn_Video.SetActive(false);
        g.Pause_Btn = Button("Pause_Btn", page, () => g.PauseMovie(0));
        g.sPlay_Btn = Button("sPlay_Btn", page, () => g.PlayerMovie(0));
        g.Vioce_Btn_One = VoiceButton(page, g.VoiceOn, () => g.NoVoice(g.mainMovie));
        g.Voice_Btn = g.Vioce_Btn_One.gameObject;
        g.SliderBar_Obj = Add<Slider>("SliderBar", page).gameObject;
        g.movieBar_Ctrl_One = g.SliderBar_Obj.AddComponent<MoiveBar_Ctrl>();
        Button("Exit", page, () => g.Exit_Btn(0));
        // Hiding the page after its children are made keeps all of them out of show and asleep
        // until the page is shown; their own active flags stay true.
        page.SetActive(false);
        Button("ChangeMod", g.OneMod_Obj, g.ChangeMod);

        g.ThreeMod_Obj = Make("ThreeMod", null);
        GameObject titleBG_Three = Add<Image>("MainTitleBG", g.ThreeMod_Obj).gameObject;
        g.MainTitle_Three = Add<Text>("MainTitle_Three", titleBG_Three);
        // One M_MainTitle_Ctrl, on the one-person title background, holds both mode titles.
        // CtrlTitleBG sizes each text's own parent, so it reaches the three-person background too.
        titleBG.AddComponent<M_MainTitle_Ctrl>().MainTitle = new[] { g.MainTitle_One, g.MainTitle_Three };
        GameObject media = Make("Media", null);
        // Each array has one slot per three-person group, indexed 0 to 2 like the loop below.
        g.groupInfo = new GroupInfo[3];
        g.MovieGroup = new RectTransform[3];
        g.MainButtonGroup = new RectTransform[3];
        g._scrollRest = new ScrollRect[3];
        g.SR_Snap = new ScrollRect_Snap[3];
        g.movieBar_Ctrl = new MoiveBar_Ctrl[3];
        g.PauseVideo_Btn = new GameObject[3];
        g.Vioce_Three = new Image[3];
        g.AVProMediaGroup = new Transform[3];
        g._avproClass = new AVProClass[3];
        g.UDValue = new int[3];
        g.Movie_Rect = new RectTransform[3];
        for (int n = 0; n < 3; n++)
        {
            // Each click lambda captures k, a new variable on every pass. n is one variable for
            // the whole loop and would read 3 by the time any button is clicked.
            int k = n;
            GroupInfo info = g.groupInfo[n] = new GroupInfo();
            GameObject group = Make("Group" + n, g.ThreeMod_Obj);
            g.MainButtonGroup[n] = (RectTransform)Make("MainButtonGroup", group).transform;
            g._scrollRest[n] = Add<ScrollRect>("ScrollView", group);
            g._scrollRest[n].horizontal = false;
            g.SR_Snap[n] = g._scrollRest[n].gameObject.AddComponent<ScrollRect_Snap>();
            g.SR_Snap[n].enabled = false;
            g.MovieGroup[n] = (RectTransform)Make("MovieGroup", g._scrollRest[n].gameObject).transform;
            page = info.PlayPage = Add<Image>("PlayPage", group).gameObject;
            info.mainPlayer = Add<DisplayUGUI>("MainPlayer", page);
            info.PlayMovieName = Add<Text>("PlayMovieName", page);
            // Both play buttons share one listener array and both pause buttons share the other,
            // so each pair acts alike and in the same order.
            Action[] play = { () => g.PlayerMovie(k), () => g.PlayerMovie_CtrlPauseBtn(k) };
            Action[] pause = { () => g.PauseMovie(k), () => g.PauseVideo_BtnEvent(k) };
            info.Player_Btn = Button("Player_Btn", page, play);
            g.PauseVideo_Btn[n] = Button("PauseVideo_Btn", page, pause);
            g.PauseVideo_Btn[n].SetActive(false);
            info.Pause_Btn = Button("Pause_Btn", page, pause);
            info.sPlayer_Btn = Button("sPlayer_Btn", page, play);
            // The lambda captures this pass's info, so each voice button acts on its own group's
            // player.
            g.Vioce_Three[n] = VoiceButton(page, g.VoiceOn, () => g.NoVoice(info.mainPlayer));
            info.Voice_Btn = g.Vioce_Three[n].gameObject;
            info.SilderBar_Obj = Add<Slider>("SilderBar", page).gameObject;
            g.movieBar_Ctrl[n] = info.SilderBar_Obj.AddComponent<MoiveBar_Ctrl>();
            Button("Exit", page, () => g.Exit_Btn(k));
            page.SetActive(false);
            g.AVProMediaGroup[n] = Make("AVProMediaGroup" + n, media).transform;
            g._avproClass[n] = new AVProClass();
            // These three lists must already exist on GroupCtrl; one entry is appended per pass,
            // so entry n belongs to group n.
            g.moviePos.Add(new MoviePos());
            g.movieVidoe.Add(new MovieVidoe_class());
            g.mainButtonGroup.Add(new MainButtonGroup());
        }
        Button("ChangeMod_One", g.ThreeMod_Obj, g.ChangeMod_One);

        g.Loading_Obj = Make("Loading", null);
        g.WaitData = Add<Text>("WaitData", g.Loading_Obj);
        return g;
    }
}
