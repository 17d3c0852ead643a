/*
 * Fills the title and warning labels once at start, with localized strings looked up by the
 * inspector keys mainString and subString.
 */
using UnityEngine;

public class FoulOutMask : MonoBehaviour {

    #region const
    public string mainString;
    public string subString;
    #endregion

    [TranslateText]
    public UILabel title_txt;
    [TranslateText]
    public UILabel warningText;

    void Start()
    {
        title_txt.text = LanguageManager.GetString(mainString);
        warningText.text = LanguageManager.GetString(subString);
    }
}
