/*
 * Keeps the one-person carousel's state, and each Update runs Snap along X with 910 between
 * images; ScrollRect_Snap runs the same Snap along Y. Nothing moves until panel and a non-empty
 * grp_btn are set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//單人模式影片橫向輪播: 超出範圍的影片移到另一端循環, 放開後吸附到最近的影片
public class ScrollRect_X_Snap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public int Num;                     //目前的分類
    public bool IsThree;                //是否循環
    public RectTransform panel;         //影片群組
    public RectTransform[] grp_btn;     //影片圖片
    public float Max_Limint;            //循環右邊界
    public float Min_Limint;            //循環左邊界
    public float[] distance;            //與中心的距離
    public float[] distRePos;           //與中心的位置
    private bool dragging;

    void Update()
    {
        if (panel == null || grp_btn == null || grp_btn.Length == 0)
        {
            return;
        }
        // The public arrays can be replaced from outside, so the buffers are rebuilt whenever
        // their length no longer matches grp_btn.
        if (distance == null || distance.Length != grp_btn.Length)
        {
            distance = new float[grp_btn.Length];
            distRePos = new float[grp_btn.Length];
        }
        Snap(panel, grp_btn, distance, distRePos, IsThree, Max_Limint, Min_Limint, 910, dragging, 0);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragging = false;
    }

    //計算每部影片與中心的距離, 循環時把超出邊界的影片移到另一端, 沒有拖曳時把最近的影片移到中心 (axis 0:X 1:Y)
    public static void Snap(RectTransform panel, RectTransform[] items, float[] distance, float[] distRePos, bool loop, float max, float min, float space, bool dragging, int axis)
    {
        int nearest = 0;
        for (int i = 0; i < items.Length; i++)
        {
            distRePos[i] = panel.anchoredPosition[axis] + items[i].anchoredPosition[axis];
            distance[i] = Mathf.Abs(distRePos[i]);
            Vector2 pos = items[i].anchoredPosition;
            // A wrap shifts an item by the whole row, the item count times space, which keeps the
            // cyclic order. With 4 items 910 apart, one at 2000, past a max of 1820, moves 3640 to
            // -1640. Distance and nearest still use its place before the move.
            if (loop && distRePos[i] > max) { pos[axis] -= items.Length * space; }
            if (loop && distRePos[i] < min) { pos[axis] += items.Length * space; }
            items[i].anchoredPosition = pos;
            if (distance[i] < distance[nearest]) { nearest = i; }
        }
        if (!dragging)
        {
            Vector2 target = panel.anchoredPosition;
            // t is deltaTime times 10, capped at 1 by Lerp, so at 33 ms a frame the panel closes
            // about a third of the gap each frame toward the nearest item sitting at 0.
            target[axis] = Mathf.Lerp(target[axis], -items[nearest].anchoredPosition[axis], Time.deltaTime * 10f);
            panel.anchoredPosition = target;
        }
    }
}
