/*
 * Vertical loop and snap for one three-person group. CreateObj stores the group's video images and
 * sizes the buffers to match, and until it runs Update does nothing. After that, each Update while
 * CanStart is true calls ScrollRect_X_Snap.Snap on Y, with 290 between images and Y_up_limint and
 * Y_down_limint as bounds. The drag events set and clear dragging, which holds off the glide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

//三人模式影片直向循環: 超出範圍的影片移到另一端, 放開後吸附到最近的影片
public class ScrollRect_Snap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public RectTransform panel;         //影片群組
    public float Y_up_limint;           //循環上邊界
    public float Y_down_limint;         //循環下邊界
    public bool IsThree;                //是否循環
    public bool CanStart = true;        //排列影片時暫停
    private RectTransform[] grp_btn;    //影片圖片
    private float[] distance;           //與中心的距離
    private float[] distRePos;          //與中心的位置
    private bool dragging;

    public void CreateObj(List<Transform> objs)
    {
        grp_btn = objs.ConvertAll(obj => (RectTransform)obj).ToArray();
        distance = new float[grp_btn.Length];
        distRePos = new float[grp_btn.Length];
    }

    void Update()
    {
        if (CanStart && panel != null && grp_btn != null)
        {
            ScrollRect_X_Snap.Snap(panel, grp_btn, distance, distRePos, IsThree, Y_up_limint, Y_down_limint, 290, dragging, 1);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragging = false;
    }
}
