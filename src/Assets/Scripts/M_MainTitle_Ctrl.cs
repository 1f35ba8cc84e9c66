/*
 * Sizes each title's background, which is the title Text's parent, to the text's preferred width
 * plus Space and keeps its height (text 200 wide gives 320); Awake sets instance.
 */
using UnityEngine;
using UnityEngine.UI;

//標題底圖依標題文字調整寬度
public class M_MainTitle_Ctrl : MonoBehaviour
{
    public static M_MainTitle_Ctrl instance;
    public Text[] MainTitle;        //標題文字 (底圖為其父物件)
    public float Space = 120;       //文字兩側留白

    void Awake()
    {
        instance = this;
    }

    public void CtrlTitleBG()
    {
        foreach (Text title in MainTitle)
        {
            RectTransform titleBG = (RectTransform)title.transform.parent;
            titleBG.sizeDelta = new Vector2(title.preferredWidth + Space, titleBG.sizeDelta.y);
        }
    }
}
