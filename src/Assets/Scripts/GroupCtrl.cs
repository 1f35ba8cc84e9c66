/*
 * Builds and drives a video menu with two layouts. The single view shows one category of
 * horizontally scrolling tiles, and the three-panel view gives each of three panels its own
 * category buttons, vertical tile column and player. Startinitialization starts a coroutine that
 * destroys anything built before and copies category and media data from MqttHelper.instance into
 * D_Info. LoadInfo then creates the buttons, tiles and AVPro MediaPlayers, downloads thumbnails
 * and sets up the snapping scrollers. Click handlers branch on IsOnMod and act either on the
 * single view or on the panel index they are given. The shared lists are indexed by panel, then
 * category, then media, in the order of D_Info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RenderHeads.Media.AVProVideo;

public class GroupCtrl : MonoBehaviour {

    /// <summary>
    /// Assigned only in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static GroupCtrl instance;
    /// <summary>
    /// True selects the single-view layout. Every click handler below branches on it.
    /// </summary>
    public bool IsOnMod;

    [Header("共用物件")]
    public GameObject OneMod_Obj ;
    public GameObject ThreeMod_Obj;
    public GameObject MediaPlayer_Pre;
    public GameObject UguiVideo_Pre;
    public GameObject VideoImage_Pre;
    public GameObject VideoImage_Pre_One;
    public GameObject MainButton_Pre;
    public GameObject MovieGroup_Pre;
    public GameObject Loading_Obj;
    public Font MainButton_Font;
    public Color32 TxtColor_Click;
    public Color32 TxtColor_Idel;
    public Sprite TextImage_Click;
    public Sprite TextImage_Idel;
    public Sprite [] MovieImage_LeftImage;
    public Sprite[] PlayerPageBGImage;
    public Sprite[] PlayerPageBGImage_One;
    /// <summary>
    /// Re-entry guard. initialization does nothing while it is true, and only the end of LoadInfo
    /// sets it back to false.
    /// </summary>
    public bool JsonLoading = false;
    public Sprite VoiceOn, VoiceOff;
    /// <summary>
    /// Set once LoadInfo has finished. Before that the mode switches skip stopping players, because
    /// mainMovie and groupInfo players have not been assigned yet.
    /// </summary>
    public bool FirstLoad;
    public Text WaitData;

    [Header("單人模式")]
    public DisplayUGUI mainMovie;
    public GameObject PlayPage;
    public GameObject Play_Btn;
    public GameObject Pause_Btn;
    public GameObject sPlay_Btn;
    public GameObject Voice_Btn;
    public GameObject SliderBar_Obj;
    public RectTransform MovieGroup_Pos;
    /// <summary>
    /// One entry per category for the single view, holding the tile container and its tile
    /// RectTransforms. Filled by LoadInfo and cleared by DestroyAll.
    /// </summary>
    public List<MoviePos_One_Ctrl> _MoviePos_One_Ctrl = new List<MoviePos_One_Ctrl>();
    public Transform MainButtonGroup_Trans;
    public Transform MainMovieGroup_Trans;
    public MoiveBar_Ctrl movieBar_Ctrl_One;
    public List<GameObject> MainButton_One = new List<GameObject>();
    public Text MovieTitle_One;
    public Text MainTitle_One;
    public int GroupNum_One = 0;
    /// <summary>
    /// Computed as (tiles in category 0 minus 2) times 910. For example, 5 tiles give 2730.
    /// </summary>
    public int MaxGroupVideo;
    public Image Vioce_Btn_One;
    public ScrollRect_X_Snap SR_Snap_X;
    public ScrollRect scrollRect_One;

    [Header("三人模式")]
    public GroupInfo[] groupInfo;
    public RectTransform[] MovieGroup;
    public RectTransform[] MainButtonGroup;
    /// <summary>
    /// moviePos[panel].Group_pos[category] is the RectTransform that parents that category's tiles
    /// in that panel.
    /// </summary>
    public List<MoviePos> moviePos = new List<MoviePos>();
    /// <summary>
    /// movieVidoe[panel].MovieVidoe[category].MovieVidoe_Rect lists the tile rects. Its Count
    /// decides whether snapping is used.
    /// </summary>
    public List<MovieVidoe_class> movieVidoe = new List<MovieVidoe_class>();
    public PlayerAvPro[] AvPro_Pos;
    public DataInfo D_Info;
    /// <summary>
    /// _avproClass[panel].avproGroup[category]._media[media] is the MediaPlayer opened for one
    /// tile, so every video gets one player per panel.
    /// </summary>
    public AVProClass[] _avproClass;
    public MoiveBar_Ctrl[] movieBar_Ctrl;
    public Transform[] AVProMediaGroup;
    public Transform[] Images_Trans;
    public List<MainButtonGroup> mainButtonGroup = new List<MainButtonGroup>();
    public GameObject[] PauseVideo_Btn;
    /// <summary>
    /// Holds, per panel, the tile count of the category currently shown.
    /// </summary>
    public int[] UDValue;
    public ScrollRect[] _scrollRest;
    public List<Video_Class> video_Class = new List<Video_Class>();
    public RectTransform[] _gg;
    public ScrollRect_Snap[] SR_Snap;
    public Image[] Vioce_Three;                     //靜音按鈕(UI-Image)
    public Text MainTitle_Three;
    /// <summary>
    /// Tile count of the category picked in the single view. OneModCheck uses it to choose the
    /// group offset.
    /// </summary>
    public int maxValue;
    public RectTransform[] Movie_Rect;
    public int[] NowVideoNum_Three;
    public GameObject Pause_Btn_Video;
    // Use this for initialization
    void Start () {
        // Shows the loading screen until LoadInfo hides it.
        WaitData.text = "Waiting Data...";
        Loading_Obj.SetActive(true);
        instance = this;
    }

    public void Startinitialization()
    {
        // Safe to call repeatedly: a call made while a load is running is ignored by the
        // JsonLoading check.
        StartCoroutine(initialization());
    }

    IEnumerator initialization(){
        if (!JsonLoading)
        {
            WaitData.text = "Loading...";
            JsonLoading = true;
            // Removes previously built objects and empties the index lists, so the Add calls below
            // start again at index 0.
            DestroyAll();
            // Unity's Destroy takes effect at the end of the frame, so waiting a frame lets the
            // old objects go before new ones are created.
            yield return new WaitForEndOfFrame();
            int Main_C = 0;
            MqttHelper mqtt = MqttHelper.instance;
            D_Info = new DataInfo();
            // One JsonInfo slot per category received. This length drives every category loop in
            // LoadInfo.
            D_Info.J_Info = new JsonInfo[mqtt.list.Datas.Count];
            // Pre-creates one AvProGroup per category in each of the three panels, so LoadInfo can
            // add players to avproGroup[category] directly.
            for (int i = 0; i < 3; i++)
            {
                for (var j = 0; j < mqtt.list.Datas.Count; j++)
                {
                    _avproClass[i].avproGroup.Add(new AvProGroup());
                }
            }
            yield return new WaitForSeconds(0.1f);
            for (var a = 0; a < mqtt.list.Datas.Count; a++)
            {
                // The array was just allocated, so every slot is null here and receives a fresh
                // JsonInfo.
                if (D_Info.J_Info[a] == null)
                {
                    D_Info.J_Info[a] = new JsonInfo();
                }

                Main_C = mqtt.list.Datas[a].medias.Count;
                D_Info.J_Info[a].Main = mqtt.list.Datas[a].Main;
                // Copies each media entry in order. The resulting M_Class index is the media index
                // that tiles, players and ClickMovie all share.
                for (int j = 0; j < Main_C; j++)
                {
                    D_Info.J_Info[a].M_Class.Add(new Movie_Class());
                    D_Info.J_Info[a].M_Class[j].title = mqtt.list.Datas[a].medias[j].title;
                    D_Info.J_Info[a].M_Class[j].ImagePath = mqtt.list.Datas[a].medias[j].thumbnail;
                    D_Info.J_Info[a].M_Class[j].urlPath = mqtt.list.Datas[a].medias[j].url;
                }                
            }
            D_Info.Title = mqtt.list.Title;

            yield return new WaitForSeconds(1f);
            // JsonLoading stays true here. LoadInfo clears it after the whole build finishes.
            StartCoroutine(LoadInfo());
        }      
    }

    IEnumerator LoadInfo(){
        // Builds the single view first, then the three panels, then the snap settings. Each
        // thumbnail download yields, so build time grows with the media count while Loading_Obj
        // covers the UI.
        MainTitle_One.text = D_Info.Title;
        MainTitle_Three.text = D_Info.Title;
        int i = 0;
        int tilePos = 0, s = 0;
        Texture2D texture2D;
        for (i = 0; i < D_Info.J_Info.Length; i++)
        {
            _MoviePos_One_Ctrl.Add(new MoviePos_One_Ctrl());
            // Tiles start at x = -910 and step by 910. For example, three tiles sit at -910, 0 and
            // 910.
            tilePos = -910;
            GameObject Main_Btn = Instantiate(MainButton_Pre, MainButtonGroup_Trans);
            GameObject Movie_Group = Instantiate(MovieGroup_Pre, MainMovieGroup_Trans);
            Movie_Group.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            MainButton_One.Add(Main_Btn);
            Main_Btn.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(195, 60);
            // Re-marks button 0 as selected on every pass, so the first category starts
            // highlighted.
            MainButton_One[0].GetComponent<Image>().sprite = TextImage_Click;
            MainButton_One[0].GetComponentInChildren<Text>().color = TxtColor_Click;  
            Main_Btn.GetComponentInChildren<Text>().text = D_Info.J_Info[i].Main;
            _MoviePos_One_Ctrl[i].MainButton_One = Movie_Group;
            // Every category container starts hidden. Only category 0 is shown after the loop.
            Movie_Group.gameObject.SetActive(false);
            // Copies the loop variable, because a lambda capturing i directly would see its final
            // value. Single-view buttons pass the category as both Num and main.
            int _m = i;
            Main_Btn.GetComponent<Button>().onClick.AddListener(() => MainButtonEvent(_m, _m, 0));
            Text innerText = Main_Btn.GetComponentInChildren<Text>();
            innerText.text = D_Info.J_Info[i].Main;
            innerText.fontSize = 48;
            s = 0;
            for (int j = 0; j < D_Info.J_Info[i].M_Class.Count; j++)
            {
                GameObject Video_Image = Instantiate(VideoImage_Pre_One, _MoviePos_One_Ctrl[i].MainButton_One.transform);
                ImageInfo thisInfo = Video_Image.GetComponentInChildren<ImageInfo>();
                _MoviePos_One_Ctrl[i].Video_One.Add(Video_Image.GetComponent<RectTransform>());
                thisInfo.i = j;
                thisInfo.m = i;
                // The same s value later picks the play page background in ClickMovie, so
                // MovieImage_LeftImage and both PlayerPageBGImage arrays need at least three
                // sprites.
                thisInfo.s = s;
                Video_Image.GetComponent<ScrollBar_Ctrl_One>().MovieGroup = _MoviePos_One_Ctrl[i].MainButton_One.transform;
                Transform child_Movie = Video_Image.transform.GetChild(1);
                child_Movie.GetComponent<Image>().sprite = MovieImage_LeftImage[s];
                // s cycles 0, 1, 2, 0, and so on.
                if (s <= 1) { s++; }
                else { s = 0; }
                Video_Image.GetComponent<RectTransform>().anchoredPosition = new Vector3(tilePos, 2);
                tilePos += 910;
                // Titles longer than 12 characters are split. The first 12 go to child 1 and the
                // rest to child 0, so a 15-character title becomes 12 plus 3. Shorter titles leave
                // child 0 as the prefab set it.
                if (D_Info.J_Info[i].M_Class[j].title.Length <= 12)
                {
                    child_Movie.GetChild(1).GetComponent<Text>().text = D_Info.J_Info[i].M_Class[j].title;
                }
                else if (D_Info.J_Info[i].M_Class[j].title.Length > 12)
                {
                    child_Movie.GetChild(1).GetComponent<Text>().text = D_Info.J_Info[i].M_Class[j].title.Substring(0, 12);
                    child_Movie.GetChild(0).GetComponent<Text>().text = D_Info.J_Info[i].M_Class[j].title.Substring(12, D_Info.J_Info[i].M_Class[j].title.Length - 12);
                }
                // Downloads the thumbnail and suspends the coroutine until the download completes,
                // then wraps the texture in a sprite at 100 pixels per unit.
                WWW web_Image = new WWW(D_Info.J_Info[i].M_Class[j].ImagePath);
                yield return web_Image;
                texture2D = web_Image.texture;
                Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.8f, 0.8f), 100);
                Video_Image.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
                // Single-view tiles pass panel 0, so the single view plays panel 0's MediaPlayers.
                Video_Image.GetComponentInChildren<Button>().onClick.AddListener(() => ClickMovie(0));
            }
        }
        // Assumes at least one category exists.
        _MoviePos_One_Ctrl[0].MainButton_One.gameObject.SetActive(true);
        maxValue = D_Info.J_Info[0].M_Class.Count;
        M_MainTitle_Ctrl.instance.CtrlTitleBG();
        yield return new WaitForSeconds(0.1f);
        // For example, 4 tiles in category 0 give 870, which makes each panel's content 890 + 870
        // = 1760 high.
        int CtrImage_Y = (D_Info.J_Info[0].M_Class.Count - 1) * 290;
        for (int i2 = 0; i2 < 3; i2++)
        {
            video_Class.Add(new Video_Class());
            for (int j = 0; j < D_Info.J_Info.Length; j++)
            {
                // Each panel gets its own button per category, in category order, so _button[j]
                // matches category j.
                GameObject Main_Btn = Instantiate(MainButton_Pre, MainButtonGroup[i2]);
                mainButtonGroup[i2]._button.Add(Main_Btn);
                movieVidoe[i2].MovieVidoe.Add(new MovieVidoe());
                Main_Btn.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                int _p = i2;
                int _m = j;
                // Last media index of the category, passed to MainButtonEvent as lastVideo to size
                // the panel content.
                int _w = D_Info.J_Info[j].M_Class.Count - 1;
                Main_Btn.GetComponent<Button>().onClick.AddListener(() => MainButtonEvent(_p,_m, _w));
                Text innerText = Main_Btn.GetComponentInChildren<Text>();
                innerText.text = D_Info.J_Info[j].Main;
                mainButtonGroup[i2]._button[0].GetComponent<Image>().sprite = TextImage_Click;
                mainButtonGroup[i2]._button[0].transform.GetComponentInChildren<Text>().color = TxtColor_Click;
                innerText.fontSize = 34;
                GameObject groupImage = Instantiate(MovieGroup_Pre, MovieGroup[i2]);
                // Half of the 290 tile spacing times (count - 1) centres the column. With 4 tiles
                // the group sits at y = 435 and the tiles at 0 to -870 local span 435 to -435.
                int groupY = 145 * (D_Info.J_Info[j].M_Class.Count-1);
                groupImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, groupY);
                moviePos[i2].Group_pos.Add(groupImage.GetComponent<RectTransform>());
                groupImage.SetActive(false);
                tilePos = 0;
                s = 0;
                for (int o = 0; o < D_Info.J_Info[j].M_Class.Count; o++)
                {
                    GameObject Video_Image = Instantiate(VideoImage_Pre);
                    GameObject player = Instantiate(MediaPlayer_Pre);
                    // Group_pos[j] was added just above in category order, so it is this
                    // category's container.
                    Video_Image.transform.SetParent(moviePos[i2].Group_pos[j]);
                    video_Class[i2]._Video.Add(Video_Image);
                    movieVidoe[i2].MovieVidoe[j].MovieVidoe_Rect.Add(Video_Image.GetComponent<RectTransform>());
                    player.transform.SetParent(AVProMediaGroup[i2]);
                    Video_Image.GetComponent<ScrollBar_Ctrl>().groupNum = i2;
                    Video_Image.GetComponent<ScrollBar_Ctrl>().OutSide_Trans = MovieGroup[i2];
                    Video_Image.GetComponent<ScrollBar_Ctrl>().SetTrans = moviePos[i2].Group_pos[j];
                    ImageInfo thisInfo = Video_Image.GetComponentInChildren<ImageInfo>();
                    thisInfo.i = o;
                    thisInfo.m = j;
                    thisInfo.s = s;
                    Transform child_Movie = Video_Image.transform.GetChild(1);
                    child_Movie.GetComponent<Image>().sprite = MovieImage_LeftImage[s];
                    if (s <= 1) { s++; }
                    else { s = 0; }
                    // Tiles go downward from y = 0 in steps of 290.
                    Video_Image.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, tilePos);
                    tilePos -= 290;
                    if (D_Info.J_Info[j].M_Class[o].title.Length <= 12)
                    {
                        child_Movie.GetChild(1).GetComponent<Text>().text = D_Info.J_Info[j].M_Class[o].title;
                    }
                    else if (D_Info.J_Info[j].M_Class[o].title.Length > 12)
                    {
                        child_Movie.GetChild(1).GetComponent<Text>().text = D_Info.J_Info[j].M_Class[o].title.Substring(0, 12);
                        child_Movie.GetChild(0).GetComponent<Text>().text = D_Info.J_Info[j].M_Class[o].title.Substring(12, D_Info.J_Info[j].M_Class[o].title.Length - 12);
                    }
                    MediaPlayer mediaPlayer = player.GetComponent<MediaPlayer>();
                    // Players are appended in media order, so _media[o] lines up with M_Class[o]
                    // and with the tile's stored index.
                    _avproClass[i2].avproGroup[j]._media.Add(mediaPlayer);
                    // Opens the URL without auto-playing, so every video is opened once per panel
                    // during loading.
                    mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, D_Info.J_Info[j].M_Class[o].urlPath, false);
                    mediaPlayer.m_AutoOpen = true;
                    WWW web_Image = new WWW(D_Info.J_Info[j].M_Class[o].ImagePath);
                    yield return web_Image;
                    texture2D = web_Image.texture;
                    Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.8f, 0.8f), 100);
                    Video_Image.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
                    // _p is the captured panel index, so each tile reports its own panel to
                    // ClickMovie.
                    Video_Image.GetComponentInChildren<Button>().onClick.AddListener(() => ClickMovie(_p));
                }
                // Reassigned on every category pass. The value left after the loop is category 0's
                // container.
                SR_Snap[i2].panel = moviePos[i2].Group_pos[0].GetComponent<RectTransform>();
            }
            // Each panel initially plays category 0, media 0, so category 0 must have at least one
            // entry.
            groupInfo[i2].mainPlayer._mediaPlayer = _avproClass[i2].avproGroup[0]._media[0];
            UDValue[i2] = D_Info.J_Info[0].M_Class.Count;
            MovieGroup[i2].sizeDelta = new Vector2(550, 890 + CtrImage_Y);
            MovieGroup[i2].anchoredPosition = new Vector2(0, 0);
            Movie_Rect[i2] = moviePos[i2].Group_pos[0].gameObject.GetComponent<RectTransform>();
            // Scroll limits are half the content height minus 225. For example, a height of 1760
            // gives 655 and -655.
            SR_Snap[i2].Y_up_limint = MovieGroup[i2].sizeDelta.y / 2 - 225;
            SR_Snap[i2].Y_down_limint = MovieGroup[i2].sizeDelta.y / 2 * -1 + 225;
        }
        moviePos[0].Group_pos[0].gameObject.SetActive(true);
        moviePos[1].Group_pos[0].gameObject.SetActive(true);
        moviePos[2].Group_pos[0].gameObject.SetActive(true);
        mainMovie._mediaPlayer = _avproClass[0].avproGroup[0]._media[0];
        MaxGroupVideo = (_MoviePos_One_Ctrl[0].Video_One.Count - 2) * 910;
        yield return new WaitForSeconds(0.1f);
        for (i = 0; i < SR_Snap.Length; i++)
        {
            List<Transform> tiles = new List<Transform>();
            // Tiles are found by the name Unity gives instances of a prefab called MovieImage.
            // Renaming the prefab would leave the list empty and snapping off.
            Transform[] children = moviePos[i].Group_pos[0].GetComponentsInChildren<Transform>();
            for (int j = 0; j < children.Length; j++)
            {
                if (children[j].name == "MovieImage(Clone)")
                {
                    tiles.Add(children[j]);
                }
            }
            // Snapping is set up only when the column has two or more tiles.
            if (tiles.Count >= 2)
            {
                SR_Snap[i].IsThree = true;
                SR_Snap[i].CreateObj(tiles);
                _scrollRest[i].content = moviePos[i].Group_pos[0].GetComponent<RectTransform>();
                SR_Snap[i].enabled = true;
            }
        }

        if (_MoviePos_One_Ctrl[0].Video_One.Count > 1)
        {
            SR_Snap_X.IsThree = true;
            SR_Snap_X.panel = _MoviePos_One_Ctrl[0].MainButton_One.GetComponent<RectTransform>();
            SR_Snap_X.grp_btn = new RectTransform[_MoviePos_One_Ctrl[0].Video_One.Count];
            scrollRect_One.content = _MoviePos_One_Ctrl[0].MainButton_One.GetComponent<RectTransform>();
            // Two tiles use fixed limits of ±1365. Otherwise the limit is (n - 1) * 910 - 455, so
            // 4 tiles give 2275 and -2275.
            if (_MoviePos_One_Ctrl[0].Video_One.Count == 2)
            {
                SR_Snap_X.Max_Limint = 1365;
                SR_Snap_X.Min_Limint = -1365;
            }
            else
            {
                SR_Snap_X.Max_Limint = (_MoviePos_One_Ctrl[0].Video_One.Count - 1) * 910 - 455;
                SR_Snap_X.Min_Limint = (Mathf.Abs(_MoviePos_One_Ctrl[0].Video_One.Count - 1) * 910) * -1 + 455;
            }
            for (i = 0; i < SR_Snap_X.grp_btn.Length; i++)
            {
                SR_Snap_X.grp_btn[i] = _MoviePos_One_Ctrl[0].Video_One[i];
            }
            SR_Snap_X.enabled = true;
        }
        else
        {
            // With one tile, shifting the container by 910 moves the tile from x = -910 to the
            // centre at 0.
            _MoviePos_One_Ctrl[0].MainButton_One.GetComponent<RectTransform>().anchoredPosition = new Vector3(910, 0);
        }

        yield return new WaitForSeconds(0.1f);
        // DestroyAll activated both layouts, so only the chosen one is left on here.
        if (IsOnMod)
        {
            OneMod_Obj.SetActive(true);
            ThreeMod_Obj.SetActive(false);
        }
        else
        {
            OneMod_Obj.SetActive(false);
            ThreeMod_Obj.SetActive(true);
        }
        // Ends loading: hides the cover, releases the re-entry guard and enables the stop logic in
        // the mode switches.
        Loading_Obj.SetActive(false);
        JsonLoading = false;
        FirstLoad = true;
    }

    public void Video_Set(int GroupNum,int main)
    {
        // Snapping is held off while the panel is retargeted to category main, then re-enabled at
        // the end.
        SR_Snap[GroupNum].CanStart = false;
        _scrollRest[GroupNum].content = moviePos[GroupNum].Group_pos[main].GetComponent<RectTransform>();
        // Resets every category container in the panel, clearing offsets left by earlier
        // scrolling.
        for (int j = 0; j < moviePos[GroupNum].Group_pos.Count; j++)
        {
            moviePos[GroupNum].Group_pos[j].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }

        List<Transform> tiles = new List<Transform>();
        // GetComponentsInChildren also returns the container itself and deeper descendants, hence
        // the name filter below.
        Transform[] children = moviePos[GroupNum].Group_pos[main].GetComponentsInChildren<Transform>();
        // Re-lays the tiles from y = 580 downward by 290: 580, 290, 0, -290, and so on.
        int tileY = 580;
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].name == "MovieImage(Clone)")
            {
                tiles.Add(children[i]);
                children[i].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, tileY);
                tileY -= 290;
            }
        }
        SR_Snap[GroupNum].panel = moviePos[GroupNum].Group_pos[main].gameObject.GetComponent<RectTransform>();

        if (movieVidoe[GroupNum].MovieVidoe[main].MovieVidoe_Rect.Count == 2)
        {
            // Limits come from the height MainButtonEvent just set. For example, 870 + 2 * 290 =
            // 1450 gives 500 and -500.
            SR_Snap[GroupNum].Y_up_limint = MovieGroup[GroupNum].sizeDelta.y / 2 - 225;
            SR_Snap[GroupNum].Y_down_limint = MovieGroup[GroupNum].sizeDelta.y / 2 * -1 + 225;
            SR_Snap[GroupNum].CreateObj(tiles);
        }
        else
        {
            SR_Snap[GroupNum].Y_up_limint = MovieGroup[GroupNum].sizeDelta.y / 2 - 225;
            SR_Snap[GroupNum].Y_down_limint = MovieGroup[GroupNum].sizeDelta.y / 2 * -1 + 225;
            SR_Snap[GroupNum].CreateObj(tiles);
        }
        SR_Snap[GroupNum].CanStart = true;
        SR_Snap[GroupNum].enabled = true;
    }

    public void Video_Set_One(int GroupNum, int main)
    {
        // Disabled while its arrays are replaced. distance and distRePos are resized to the new
        // tile count before snapping resumes.
        SR_Snap_X.enabled = false;
        int countNum = _MoviePos_One_Ctrl[GroupNum].Video_One.Count;
        SR_Snap_X.distance = new float[countNum];
        SR_Snap_X.distRePos = new float[countNum];
        SR_Snap_X.panel = _MoviePos_One_Ctrl[GroupNum].MainButton_One.GetComponent<RectTransform>();
        scrollRect_One.content = _MoviePos_One_Ctrl[GroupNum].MainButton_One.GetComponent<RectTransform>();
        SR_Snap_X.grp_btn = new RectTransform[countNum];
        // Uses the same limit rule as LoadInfo: ±1365 for two tiles, otherwise (n - 1) * 910 -
        // 455.
        if (_MoviePos_One_Ctrl[GroupNum].Video_One.Count == 2)
        {
            SR_Snap_X.Max_Limint = 1365;
            SR_Snap_X.Min_Limint = -1365;
        }
        else
        {
            SR_Snap_X.Max_Limint = (_MoviePos_One_Ctrl[GroupNum].Video_One.Count - 1) * 910 - 455;
            SR_Snap_X.Min_Limint = (Mathf.Abs(_MoviePos_One_Ctrl[GroupNum].Video_One.Count - 1) * 910) * -1 + 455;
        }
        for (int i = 0; i < SR_Snap_X.grp_btn.Length; i++)
        {
            SR_Snap_X.grp_btn[i] = _MoviePos_One_Ctrl[GroupNum].Video_One[i];
        }
        SR_Snap_X.enabled = true;
    }

    /// <summary>
    /// In the single view, Num and main are both the category index. In the three-panel view, Num
    /// is the panel, main is the category and lastVideo is that category's last media index.
    /// </summary>
    public void MainButtonEvent(int Num,int main,int lastVideo)    //每個Group的選單按鈕觸發行為
    {
        if (IsOnMod)
        {
            SR_Snap_X.Num = Num;
            GroupNum_One = Num;
            OneModCheck(Num, main);
            // Categories with a single tile turn snapping off instead of retargeting it.
            if (_MoviePos_One_Ctrl[Num].Video_One.Count > 1)
            {
                SR_Snap_X.IsThree = true;
                Video_Set_One(Num, main);
            }
            else
            {
                SR_Snap_X.IsThree = false;
                SR_Snap_X.enabled = false;
            }
        }
        else
        {
            // Clears the highlight on every button in the panel before marking the chosen one.
            for (int i = 0; i < mainButtonGroup[Num]._button.Count; i++)
            {
                mainButtonGroup[Num]._button[i].GetComponent<Image>().sprite = TextImage_Idel;
                mainButtonGroup[Num]._button[i].GetComponentInChildren<Text>().color = TxtColor_Idel;
            }

            mainButtonGroup[Num]._button[main].GetComponent<Image>().sprite = TextImage_Click;
            mainButtonGroup[Num]._button[main].GetComponentInChildren<Text>().color = TxtColor_Click;
            // For example, 3 tiles (lastVideo 2) give a content height of 870 + 580 = 1450.
            MovieGroup[Num].sizeDelta = new Vector2(550, 870 + lastVideo * 290);
            UDValue[Num] = D_Info.J_Info[main].M_Class.Count;
            // Hides every category container in the panel so only the chosen one is shown next.
            SliderOffAllBool(Num, main); //關閉所有影片物件
            moviePos[Num].Group_pos[main].gameObject.SetActive(true); //開啟指定的影片物件
            // Two or more tiles are re-laid and snapped. A single tile just has its panel
            // recentred.
            if (movieVidoe[Num].MovieVidoe[main].MovieVidoe_Rect.Count >= 2)
            {
                SR_Snap[Num].IsThree = true;
                Video_Set(Num, main);
            }
            else
            {
                MovieGroup[Num].anchoredPosition = new Vector2(0, 0);
                SR_Snap[Num].IsThree = false;
            }
            // Puts the chosen container back at the origin after any repositioning.
            moviePos[Num].Group_pos[main].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }  
    }

    public void SliderOffAllBool(int Num,int a)
    {
        for (int i = 0; i < moviePos[Num].Group_pos.Count; i++)
        {
            moviePos[Num].Group_pos[i].gameObject.SetActive(false);
        }
    }

    public void OneModCheck(int Num,int main)
    {
        // maxValue is taken from Num, which equals main for the single-view buttons.
        maxValue = D_Info.J_Info[Num].M_Class.Count;
        for (int i = 0; i < MainButton_One.Count; i++)
        {
            MainButton_One[i].GetComponent<Image>().sprite = TextImage_Idel;
            MainButton_One[i].GetComponentInChildren<Text>().color = TxtColor_Idel;
        }

        MainButton_One[main].GetComponent<Image>().sprite = TextImage_Click;
        MainButton_One[main].GetComponentInChildren<Text>().color = TxtColor_Click;
        // Hides all single-view containers, then shows only category Num.
        for (int i = 0; i < _MoviePos_One_Ctrl.Count; i++)
        {
            _MoviePos_One_Ctrl[i].MainButton_One.gameObject.SetActive(false);
        }
        _MoviePos_One_Ctrl[Num].MainButton_One.gameObject.SetActive(true);
        // One tile is centred by the 910 offset, matching the single-tile case in LoadInfo.
        if (maxValue > 1)
        {
            MovieGroup_Pos.anchoredPosition = Vector2.zero;
        }
        else
        {
            MovieGroup_Pos.anchoredPosition = new Vector3(910, 0, 0);
        }
    }

    public void ClickMovie(int Num)  //單一影片圖片觸發行為
    {
        if (IsOnMod)
        {
            // Reads the indices from the ImageInfo on or above the selected UI object, so the
            // clicked button must be inside a tile that carries one.
            ImageInfo imageInfo = EventSystem.current.currentSelectedGameObject.GetComponentInParent<ImageInfo>();
            // Num is 0 for single-view tiles, so this selects panel 0's player for that category
            // and media.
            mainMovie._mediaPlayer = _avproClass[Num].avproGroup[imageInfo.m]._media[imageInfo.i];
            PlayPage.GetComponent<Image>().sprite = PlayerPageBGImage_One[imageInfo.s];
            string title = D_Info.J_Info[imageInfo.m].M_Class[imageInfo.i].title;
            // Underscores are removed from the displayed title.
            MovieTitle_One.text = title.Replace("_", "");
            movieBar_Ctrl_One.PlayingPlayer = mainMovie._mediaPlayer;
            PlayPage.SetActive(true);
            // The last three characters of the path, lowercased, decide whether playback controls
            // are shown; "clip.MP4" gives "mp4". The path must be at least three characters long.
            string extension = mainMovie._mediaPlayer.m_VideoPath;
            extension = extension.Substring(extension.Length - 3, 3).ToLower();
            if (extension == "mp4" || extension == "mov" || extension == "avi")
            {
                Pause_Btn.SetActive(true);
                Play_Btn.SetActive(true);
                sPlay_Btn.SetActive(true);
                Voice_Btn.SetActive(true);
                SliderBar_Obj.SetActive(true);
            }
            else
            {
                Pause_Btn.SetActive(false);
                Play_Btn.SetActive(false);
                sPlay_Btn.SetActive(false);
                Voice_Btn.SetActive(false);
                SliderBar_Obj.SetActive(false);
            }

            int videoWidth = mainMovie._mediaPlayer.Info.GetVideoWidth();
            int videoHeight = mainMovie._mediaPlayer.Info.GetVideoHeight();
            // Videos narrower than 0.621 fit a width of 1142. For example, 1080x1920 gives a ratio
            // of 0.5625 and a height of about 2031. Other videos fit a height of 710, so 1920x1080
            // gets a width of about 1262.
            if ((float)videoWidth / videoHeight < 0.621f)
            {
                float height = 1142.0f / videoWidth * videoHeight;
                Pause_Btn_Video.GetComponent<RectTransform>().sizeDelta = new Vector2(1142, height);
                Play_Btn.GetComponent<RectTransform>().sizeDelta = new Vector2(1142, height);
            }
            else
            {
                float scale = 710.0f / videoHeight;
                float width = videoWidth * scale;
                Pause_Btn_Video.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 710);
                Play_Btn.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 710);
            }
        }
        else
        {
            // Same steps as the single view, but every target comes from panel Num's groupInfo and
            // bar controller.
            ImageInfo imageInfo = EventSystem.current.currentSelectedGameObject.GetComponentInParent<ImageInfo>();
            groupInfo[Num].mainPlayer._mediaPlayer = _avproClass[Num].avproGroup[imageInfo.m]._media[imageInfo.i];
            groupInfo[Num].PlayPage.GetComponent<Image>().sprite = PlayerPageBGImage[imageInfo.s];
            string title = D_Info.J_Info[imageInfo.m].M_Class[imageInfo.i].title;
            groupInfo[Num].PlayMovieName.text = title.Replace("_", "");
            movieBar_Ctrl[Num].PlayingPlayer = groupInfo[Num].mainPlayer._mediaPlayer;
            groupInfo[Num].PlayPage.SetActive(true);
            string extension = groupInfo[Num].mainPlayer._mediaPlayer.m_VideoPath;
            extension = extension.Substring(extension.Length - 3, 3).ToLower();
            if (extension == "mp4" || extension == "mov" || extension == "avi")
            {
                groupInfo[Num].Pause_Btn.SetActive(true);
                groupInfo[Num].Player_Btn.SetActive(true);
                groupInfo[Num].sPlayer_Btn.SetActive(true);
                groupInfo[Num].Voice_Btn.SetActive(true);
                groupInfo[Num].SilderBar_Obj.SetActive(true);
            }
            else
            {
                groupInfo[Num].Pause_Btn.SetActive(false);
                groupInfo[Num].Player_Btn.SetActive(false);
                groupInfo[Num].sPlayer_Btn.SetActive(false);
                groupInfo[Num].Voice_Btn.SetActive(false);
                groupInfo[Num].SilderBar_Obj.SetActive(false);
            }

            int videoWidth = groupInfo[Num].mainPlayer._mediaPlayer.Info.GetVideoWidth();
            int videoHeight = groupInfo[Num].mainPlayer._mediaPlayer.Info.GetVideoHeight();
            // Panel threshold is 0.6055. Tall videos fit a width of 900; others fit a height of
            // 545, so 1920x1080 gets a width of about 969.
            if ((float)videoWidth / videoHeight < 0.6055f)
            {
                float height = 900.0f / videoWidth * videoHeight;
                PauseVideo_Btn[Num].GetComponent<RectTransform>().sizeDelta = new Vector2(900, height);
                groupInfo[Num].Player_Btn.GetComponent<RectTransform>().sizeDelta = new Vector2(900, height);
            }
            else
            {
                float scale = 545.0f / videoHeight;
                float width = videoWidth * scale;
                PauseVideo_Btn[Num].GetComponent<RectTransform>().sizeDelta = new Vector2(width, 545);
                groupInfo[Num].Player_Btn.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 545);
            }
        }
    }

    public void ChangeMod() //單人、三人切換模式
    {
        // Before the first load only the layouts switch. Afterwards each panel's play page is
        // closed and its current player rewound and stopped.
        if (FirstLoad == false)
        {
            IsOnMod = false;
            OneMod_Obj.SetActive(false);
            ThreeMod_Obj.SetActive(true);
        }
        else
        {
            IsOnMod = false;
            OneMod_Obj.SetActive(false);
            ThreeMod_Obj.SetActive(true);
            MovieGroup_Pos.anchoredPosition = new Vector2(0, 0);
            for (int i = 0; i < 3; i++)
            {
                groupInfo[i].PlayPage.SetActive(false);
                groupInfo[i].mainPlayer._mediaPlayer.Control.Seek(0);
                groupInfo[i].mainPlayer._mediaPlayer.Control.Stop();
            }
        }
    }

    public void ChangeMod_One() //單人、三人切換模式
    {
        // Before the first load only the layouts switch. Afterwards the single view's play page is
        // closed and its player stopped and rewound.
        if (FirstLoad == false)
        {
            IsOnMod = true;
            OneMod_Obj.SetActive(true);
            ThreeMod_Obj.SetActive(false);
        }
        else
        {
            IsOnMod = true;
            OneMod_Obj.SetActive(true);
            ThreeMod_Obj.SetActive(false);
            PlayPage.SetActive(false);
            mainMovie._mediaPlayer.Control.Stop();
            mainMovie._mediaPlayer.Control.Seek(0);
        }
    }

    public void PlayerMovie(int Num)   //點擊播放影片
    {
        // The single view swaps the pause overlay on and the play button off. The panels only hide
        // their play button, and PlayerMovie_CtrlPauseBtn shows the pause overlay separately.
        if (IsOnMod)
        {
            Pause_Btn_Video.SetActive(true);
            mainMovie._mediaPlayer.Control.Play();
            Play_Btn.SetActive(false);
        }
        else
        {
            groupInfo[Num].mainPlayer._mediaPlayer.Control.Play();
            groupInfo[Num].Player_Btn.SetActive(false);
        }
    }

    public void PlayerMovie_CtrlPauseBtn(int num)
    {
            PauseVideo_Btn[num].SetActive(true);
    }

    public void PauseMovie(int Num)    //點擊暫停影片
    {
        // Mirrors PlayerMovie: it pauses the current player and shows the play button again.
        if (IsOnMod)
        {
            Pause_Btn_Video.SetActive(false);
            mainMovie._mediaPlayer.Control.Pause();
            Play_Btn.SetActive(true);
        }
        else
        {
            groupInfo[Num].mainPlayer._mediaPlayer.Control.Pause();
            groupInfo[Num].Player_Btn.SetActive(true);
        }        
    }

    public void PauseVideo_BtnEvent(int num)
    {
        PauseVideo_Btn[num].SetActive(false);
    }
    public void Exit_Btn(int Num)  //關閉影片框
    {
        // Rewinds and restores full volume and the unmuted icon, so the next video opened starts
        // with sound and a matching icon.
        if (IsOnMod)
        {
            mainMovie._mediaPlayer.Control.Stop();
            mainMovie._mediaPlayer.Control.Seek(0);
            mainMovie._mediaPlayer.Control.SetVolume(1f);
            Vioce_Btn_One.sprite = VoiceOn;
            PlayPage.SetActive(false);
        }
        else
        {
            groupInfo[Num].mainPlayer._mediaPlayer.Control.Stop();
            groupInfo[Num].mainPlayer._mediaPlayer.Control.Seek(0);
            groupInfo[Num].mainPlayer._mediaPlayer.Control.SetVolume(1f);
            Vioce_Three[Num].sprite = VoiceOn;
            groupInfo[Num].PlayPage.SetActive(false);
        }
    }

    public void NoVoice(DisplayUGUI video)      //檢查音量圖片給予執行靜音或解除
    {
        // Mute state is read from the clicked Image's sprite rather than the player, so the icon
        // and volume must stay in step; Exit_Btn resets both.
        Image voiceImage = EventSystem.current.currentSelectedGameObject.GetComponent<Image>();
        if (voiceImage.sprite == VoiceOn)
        {
            video._mediaPlayer.Control.SetVolume(0f);
            voiceImage.sprite = VoiceOff;
        }
        else
        {
            video._mediaPlayer.Control.SetVolume(1f);
            voiceImage.sprite = VoiceOn;
        }
    }

    public void DestroyAll()
    {
        // Loading screen and both layouts are switched on first.
        Loading_Obj.SetActive(true);
        OneMod_Obj.SetActive(true);
        ThreeMod_Obj.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < mainButtonGroup[i]._button.Count; j++)
            {
                Destroy(mainButtonGroup[i]._button[j].gameObject);
            }
        }
        for (int i = 0; i < 3; i++)
        {
            for(int j=0;j < moviePos[i].Group_pos.Count;j++)
            {
                Destroy(moviePos[i].Group_pos[j].gameObject);
            }
        }
        // GameObject.FindGameObjectsWithTag returns only active objects with this tag, so the
        // MediaPlayer prefab must carry the tag to be removed here.
        GameObject[] mediaGroup = GameObject.FindGameObjectsWithTag("AVPro Media");
        foreach (GameObject media in mediaGroup)
        {
            Destroy(media.gameObject);
        }
        for (int i = 0; i < _MoviePos_One_Ctrl.Count; i++)
        {
            for (int j = 0; j < _MoviePos_One_Ctrl[i].Video_One.Count; j++)
            {
                Destroy(_MoviePos_One_Ctrl[i].Video_One[j].gameObject);
            }
        }
        for (int i = 0; i < MainButton_One.Count; i++)
        {
            Destroy(MainButton_One[i].gameObject);
        }
        // Empties the index lists so the next LoadInfo builds from index 0. The per-panel entries
        // of mainButtonGroup, moviePos, _avproClass and movieVidoe are kept, and only their inner
        // lists are cleared.
        _MoviePos_One_Ctrl.Clear();
        MainButton_One.Clear();
        mainButtonGroup[0]._button.Clear();
        mainButtonGroup[1]._button.Clear();
        mainButtonGroup[2]._button.Clear();
        moviePos[0].Group_pos.Clear();
        moviePos[1].Group_pos.Clear();
        moviePos[2].Group_pos.Clear();
        _avproClass[0].avproGroup.Clear();
        _avproClass[1].avproGroup.Clear();
        _avproClass[2].avproGroup.Clear();
        movieVidoe[0].MovieVidoe.Clear();
        movieVidoe[1].MovieVidoe.Clear();
        movieVidoe[2].MovieVidoe.Clear();
        // Cleared completely because LoadInfo adds one Video_Class per panel with Add.
        video_Class.Clear();
    }
}
