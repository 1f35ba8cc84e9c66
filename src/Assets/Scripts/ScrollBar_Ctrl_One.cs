/*
 * One-person counterpart: a drag on a video image moves the first ScrollRect found from MovieGroup
 * upward. Begin and end also set and clear dragging on GroupCtrl.instance.SR_Snap_X, which stops
 * snapping in between.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//單人模式影片圖片: 拖曳交給外層的 ScrollRect 與吸附
public class ScrollBar_Ctrl_One : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform MovieGroup;        //所在的影片群組

    public void OnBeginDrag(PointerEventData eventData)
    {
        MovieGroup.GetComponentInParent<ScrollRect>().OnBeginDrag(eventData);
        GroupCtrl.instance.SR_Snap_X.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        MovieGroup.GetComponentInParent<ScrollRect>().OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        MovieGroup.GetComponentInParent<ScrollRect>().OnEndDrag(eventData);
        GroupCtrl.instance.SR_Snap_X.OnEndDrag(eventData);
    }
}
