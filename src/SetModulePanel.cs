/*
 * Root of the settings panel. Awake fills the localized labels, Start shows the version, and while
 * enabled the panel keeps the cursor free and raises ClientDataManager.IsSettingPanelOpening,
 * which RobotInput checks to stop sending input. objList holds the sections that ButtonClick
 * components under this panel toggle, and colorGreen is the tint they give the button of an open
 * section.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SetModulePanel : MonoBehaviour
{
    public Button[] btnList;
    public GameObject[] objList;
    public GameObject settingPanel;

    [HideInInspector]
    public Color colorGreen = new Color(0.675f, 1.0f, 0.631f);

    public UILabel textVersion;
    private ClientDataManager m_data;

    [TranslateText]
    public UILabel textSetting;
    [TranslateText]
    public UILabel textLogin;
    [TranslateText]
    public UILabel textAimPoint;
    [TranslateText]
    public UILabel textMouseSensetive;
    [TranslateText]
    public UILabel textVolume;
    [TranslateText]
    public UILabel textCustomData;
    [TranslateText]
    public UILabel textVideoCap;
    [TranslateText]
    public UILabel textRCSerial;
    [TranslateText]
    public UILabel textNotice;
    [TranslateText]
    public UILabel textCustomUI;

    /// <summary>
    /// Labels are filled in Awake, before any Start, so they are already localized on the first
    /// frame the panel is shown.
    /// </summary>
    void Awake()
    {
        m_data = ClientDataManager.Instance;

        textSetting.text = LanguageManager.GetString("设置面板");
        textLogin.text = LanguageManager.GetString("登录");
        textAimPoint.text = LanguageManager.GetString("准星");
        textMouseSensetive.text = LanguageManager.GetString("控制灵敏度");
        textVolume.text = LanguageManager.GetString("音量设置");
        textCustomData.text = LanguageManager.GetString("Custom面板");
        textVideoCap.text = LanguageManager.GetString("采集卡");
        textRCSerial.text = LanguageManager.GetString("遥控器串口");
        textNotice.text = LanguageManager.GetString("P键关闭面板");
        textCustomUI.text = LanguageManager.GetString("自定义UI");
    }

    void Start()
    {
        string _str = string.Empty;
        // The loop stops one short so the last part is appended without a trailing dot; parts 1, 2
        // and 3 give "1.2.3".
        for (int i = 0; i < m_data.Version.Length - 1; i++)
        {
            _str += string.Empty + m_data.Version[i] + '.';
        }
        _str += m_data.Version[m_data.Version.Length - 1];
        textVersion.text = _str;
    }

    // Update is called once per frame
    void Update()
    {
        // Any lock mode is undone every frame, keeping the cursor visible and free while the panel
        // is active even if other code locks it.
        if (Cursor.lockState != CursorLockMode.None)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }
    private void OnEnable()
    {
        // OnEnable and OnDisable set the flag as a pair, so it follows the panel's active state,
        // including when the panel is hidden by deactivating its object.
        ClientDataManager.Instance.IsSettingPanelOpening = true;
    }

    private void OnDisable()
    {
        ClientDataManager.Instance.IsSettingPanelOpening = false;
    }
}
