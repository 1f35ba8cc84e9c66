using System.Collections.Generic;

[System.Serializable]

//課程資料 (MQTT 與 Video_Info.json 的 JSON 結構)
public class ClassData
{
    public string Title;                //標題
    public List<MainData> Datas;        //主選單分類
}

[System.Serializable]
public class MainData
{
    public string Main;                 //分類名稱
    public List<MediaData> medias;      //分類內的影片
}

[System.Serializable]
public class MediaData
{
    public string title;                //影片名稱
    public string thumbnail;            //縮圖路徑
    public string url;                  //影片路徑
}
