using UnityEngine;

//影片圖片對應的資料位置
public class ImageInfo : MonoBehaviour
{
    public int i;   //分類內第幾部影片
    public int m;   //第幾個分類
    public int s;   //左側圖片與播放背景的編號
}
