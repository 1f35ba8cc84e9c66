/*
 * Lets a drag on a three-person video image move the first ScrollRect found from OutSide_Trans
 * upward. Begin and end also reach the group's ScrollRect_Snap, picked by groupNum from
 * GroupCtrl.instance.SR_Snap, so its snapping pauses while the drag lasts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//三人模式影片圖片: 拖曳交給外層的 ScrollRect 與吸附
public class ScrollBar_Ctrl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int groupNum;                //第幾組
    public Transform OutSide_Trans;     //外層的 MovieGroup
    public Transform SetTrans;          //所在的影片群組

    public void OnBeginDrag(PointerEventData eventData)
    {
        OutSide_Trans.GetComponentInParent<ScrollRect>().OnBeginDrag(eventData);
        GroupCtrl.instance.SR_Snap[groupNum].OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        OutSide_Trans.GetComponentInParent<ScrollRect>().OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OutSide_Trans.GetComponentInParent<ScrollRect>().OnEndDrag(eventData);
        GroupCtrl.instance.SR_Snap[groupNum].OnEndDrag(eventData);
    }
}
