/*
 * Serializable data containers with no behaviour of their own. Some hold scene references for the
 * video UI: players, buttons, positions, rect transforms and AVPro media players. Others hold
 * video listing data: a title, then grouped entries that each carry a title, an image path and a
 * URL. [System.Serializable] lets Unity show and store them in the inspector. Lists are
 * initialised inline, so a newly constructed instance has empty lists rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using UnityEngine.UI;


/// <summary>
/// This attribute applies to GroupInfo, the next class declaration, even with the blank and comment
/// lines between them.
/// </summary>
[System.Serializable]

//播放影片資訊 影片類別(一般)
public class GroupInfo
{
    public DisplayUGUI mainPlayer;       //影片主物件
    public GameObject PlayPage;          //影片開啟的物件
    public GameObject Player_Btn;
    public GameObject Pause_Btn;
    public GameObject Voice_Btn;
    public GameObject sPlayer_Btn;
    public GameObject SilderBar_Obj;        //整個滑動BAR物件
    public Text PlayMovieName;           //播放影片的文字
}

[System.Serializable]
public class DataInfo
{
    public string Title;    //標題
    /// <summary>
    /// Starts as a one-element array whose single slot is null until it is assigned or filled by
    /// deserialization.
    /// </summary>
    public JsonInfo[] J_Info = new JsonInfo[1];
}

[System.Serializable]
public class JsonInfo
{
    public string Main;
    public List<Movie_Class> M_Class = new List<Movie_Class>();
}

[System.Serializable]
public class Movie_Class
{
    public string title;
    public string ImagePath;
    public string urlPath;
}

[System.Serializable]
// 使用者影片放置位置
public class MoviePos
{
    public List<Transform> Group_pos = new List<Transform>();
}

[System.Serializable]

//影片類別 (模式二)
public class MovieVidoe_class
{
    public List<MovieVidoe> MovieVidoe = new List<MovieVidoe>();
}

[System.Serializable]
public class MovieVidoe
{
    public List<RectTransform> MovieVidoe_Rect = new List<RectTransform>();

}

[System.Serializable]

// AvPro
public class PlayerAvPro
{
    public Transform[] AvProMedia;

}

[System.Serializable]

// AvProClass 資料實體結構
public class AVProClass
{
    public List<AvProGroup> avproGroup = new List<AvProGroup>();
}

[System.Serializable]
public class AvProGroup
{
    public List<MediaPlayer> _media = new List<MediaPlayer>();
}

[System.Serializable]

// 最一開始的主要按鈕資料結構

public class MainButtonGroup
{
    public List<GameObject> _button = new List<GameObject>();
}

[System.Serializable]
public class Video_Class
{
    public List<GameObject> _Video = new List<GameObject>();
}

[System.Serializable]
public class MoviePos_One_Ctrl
{
    public GameObject MainButton_One;
    public List<RectTransform> Video_One = new List<RectTransform>();
}
