/*
 * Drives the custom-UI section of the settings panel, and Start wires three NGUI buttons and fills
 * the localized labels. One button creates or destroys a single instance of prefabCustomWidget
 * under the battle panel's right slice. Another shows or hides BattlePanel's VectorLine_Canvas,
 * and the third sends a CustomUIData request to BattlePanel.DrawCustomUI. m_customWidget holds the
 * spawned instance, which is what lets the open button work as a toggle.
 */
using UnityEngine;

public class CustomSettingWidget : MonoBehaviour
{
    public UIButton btnOpen;
    public UIButton btnUIDisappear;
    public UIButton btnUIDestroy;
    public UILabel m_btnOpenText;
    public UILabel m_btnCustomUIText;
    public GameObject prefabCustomWidget;

    public UILabel tip1;
    public UILabel tip2;

    public UILabel clear;
    public UILabel hide;

    private Transform transParent;
    private GameObject m_customWidget;

    // Use this for initialization
    void Start()
    {
        m_customWidget = null;
        // The parent is looked up once by its scene path, so the battle panel must already exist
        // and be active when Start runs.
        transParent = GameObject.Find("Canvas/BattlePanel/RightSlice").transform; 
        btnOpen.onClick.Add(new EventDelegate(OnBtn_Open));
        btnUIDisappear.onClick.Add(new EventDelegate(OnBtn_UIDisappear));
        btnUIDestroy.onClick.Add(new EventDelegate(OnBtn_UIDestroy));

        tip1.text = LanguageManager.GetString("自定义面板");
        tip2.text = LanguageManager.GetString("自定义UI");

        clear.text = LanguageManager.GetString("清除");
        hide.text = LanguageManager.GetString("隐藏");
    }

    void OnBtn_Open()
    {
        if(m_customWidget == null)
        {

            // Passing false keeps the prefab's local layout under the new parent instead of
            // preserving its world position.
            m_customWidget = GameObject.Instantiate(prefabCustomWidget, transParent, false);
            m_btnOpenText.text = "Close";
        }
        else
        {
            GameObject.Destroy(m_customWidget);
            m_customWidget = null;
            m_btnOpenText.text = "Open";
        }
    }

    void OnBtn_UIDisappear()
    {
        if (BattlePanel.Instance.VectorLine_Canvas.activeSelf)
        {
            BattlePanel.Instance.VectorLine_Canvas.SetActive(false);
            // The label names what the next click will do, so it reads show while the canvas is
            // hidden.
            m_btnCustomUIText.text = LanguageManager.GetString("显示");
        }
        else
        {
            BattlePanel.Instance.VectorLine_Canvas.SetActive(true);
            m_btnCustomUIText.text = LanguageManager.GetString("隐藏");
        }
    }

    void OnBtn_UIDestroy()
    {
        CustomUIData _data = new CustomUIData();
        // Operate type 5 is passed to DrawCustomUI with every other field left at its default.
        _data.operate_type = 5;
        BattlePanel.Instance.DrawCustomUI(_data);
    }
}
