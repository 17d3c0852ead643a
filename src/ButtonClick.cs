/*
 * Toggles one entry of the SetModulePanel's objList, chosen by buttonID, and tints this button's
 * Image green while that entry is shown and white while it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClick : MonoBehaviour {
    public int buttonID;

    public void OnBtnClick()
    {
        // The panel is found two levels up, so this button must sit under a child of the
        // SetModulePanel object.
        SetModulePanel _panel = transform.parent.parent.GetComponent<SetModulePanel>();

        if(_panel.objList[buttonID].gameObject.activeSelf)
        {
            _panel.objList[buttonID].gameObject.SetActive(false);
            GetComponent<Image>().color = Color.white;
        }
        else
        {
            _panel.objList[buttonID].gameObject.SetActive(true);
            GetComponent<Image>().color = _panel.colorGreen;
        }
    }

}
