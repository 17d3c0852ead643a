/*
 * Shows the centre panel of the supply screen: the usable-bullet count, a state line and an
 * optional message box, all redrawn every frame from the parent SupplyWidget. Update copies the
 * parent's allBullets into the count label and then calls SwitchEffect, which checks the effect
 * codes of leftData and rightData in a fixed order and calls one *Effect method. Each *Effect
 * method sets label text and colours and shows or hides the message box through SetMiddleMessage.
 * The parent's colours and data are read through m_parent, so InitParent must run before the first
 * Update.
 */
using UnityEngine;

public class SupplyMiddle : MonoBehaviour {

    public UILabel middle_leftBulletsLabel;
    public UILabel middle_supplyStateLabel;

    public UISprite middle_messageFrame;
    public UILabel middle_messgeLabel;

    private SupplyWidget m_parent;
    private ClientDataManager m_data;

    /// <summary>
    /// Holds the count from the last frame; it is refreshed at the start of every Update, so it is
    /// never older than one frame.
    /// </summary>
    private int m_bullets;
    // Use this for initialization
    void Start () {
        m_data = ClientDataManager.Instance;
    }
	
	// Update is called once per frame
	void Update () {
        m_bullets = m_parent.allBullets;
        middle_leftBulletsLabel.text = string.Empty + m_bullets;
        
        // Runs after the count is written, so an effect method can overwrite the count label, as
        // ClientOfflineEffect does.
        SwitchEffect();
    }

    /// <summary>
    /// Checks in this order: 1, then 8, then 2 on either side; then 7 or 4, but only on a side
    /// whose isSelf is set (left before right); then 3, 6 and 5 on either side. Example: left = 3
    /// and a self right side = 7 gives NormolEffect, because the self checks come before 3. If no
    /// case matches, for instance both codes are 0, nothing is called and the labels keep what the
    /// last matching effect set.
    /// </summary>
    private void SwitchEffect()
    {
        int left = m_parent.leftData.effect;
        int right = m_parent.rightData.effect;

        if(left == 1 || right == 1)
        {
            ClientOfflineEffect();
            return;
        }

        if( left== 8 || right == 8)
        {
            SupplyErrorEffect();
            return;
        }
        
        if(left == 2 || right == 2)
        {
           UsableBulletIsEmptyEffect();
            return;
        }

        if (m_parent.leftData.isSelf)
        {
            if(left == 7)
            {
                NormolEffect();
                return;
            }
            if(left == 4)
            {
                SupplyFreedEffect();
                return;
            }
        }

        if(m_parent.rightData.isSelf)
        {
            if (right == 7)
            {
                NormolEffect();
                return;
            }
            if (right == 4)
            {
                SupplyFreedEffect();
                return;
            }
        }

        if(left == 3 || right ==3)
        {
            SupplyOccupyEffect();
            return;
        }

        if(left==6 || right==6)
        {
            InCompelEffect();
            return;
        }

        if(left == 5 || right==5)
        {
            OutCompelEffect();
            return;
        }
    }

    private void SupplyErrorEffect()
    {
        SetMiddleMessage("补给站异常");
        middle_leftBulletsLabel.color = Color.white;
        middle_supplyStateLabel.text = string.Empty;
    }

    /// <summary>
    /// The count label is forced to "0" here, after Update has written the real count, so the panel
    /// shows zero for as long as code 1 holds.
    /// </summary>
    private void ClientOfflineEffect()
    {
        SetMiddleMessage("未连接服务器");
        middle_leftBulletsLabel.text = "0";
        middle_leftBulletsLabel.color = Color.white;
        middle_supplyStateLabel.text = string.Empty;
    }

    private void UsableBulletIsEmptyEffect()
    {
        SetMiddleMessage("余弹不足");
        middle_leftBulletsLabel.color = Color.white ;
        middle_supplyStateLabel.text = string.Empty;
    }

    /// <summary>
    /// Uses the parent's yellow for both the state line and the count; the other effects put the
    /// count back to white.
    /// </summary>
    private void SupplyFreedEffect()
    {
        SetMiddleMessage(string.Empty);
        middle_supplyStateLabel.text = LanguageManager.GetString("加弹中");
        middle_supplyStateLabel.color = m_parent.yellowColor;
        middle_leftBulletsLabel.color = m_parent.yellowColor;
    }

    private void SupplyOccupyEffect()
    {
        SetMiddleMessage(string.Empty);
        middle_supplyStateLabel.text = string.Empty;
        middle_leftBulletsLabel.color = Color.white;
    }

    private void OutCompelEffect()
    {
        SetMiddleMessage("强制加弹");
        middle_supplyStateLabel.text = string.Empty;
        middle_leftBulletsLabel.color = Color.white;
    }

    private void InCompelEffect()
    {
        SetMiddleMessage(string.Empty);
        middle_leftBulletsLabel.color = Color.white;
        middle_supplyStateLabel.text = LanguageManager.GetString("已进入强制加弹状态");
        middle_supplyStateLabel.color = m_parent.yellowColor;
    }

    private void NormolEffect()
    {
        SetMiddleMessage(string.Empty);
        middle_leftBulletsLabel.color = Color.white;
        middle_supplyStateLabel.text = LanguageManager.GetString("准备就绪，选择加弹数");
        middle_supplyStateLabel.color = m_parent.greenColor;
    }


    /// <summary>
    /// Must be called before this component's first Update, because Update and every effect method
    /// read m_parent. SupplyWidget.Start does this.
    /// </summary>
    public void InitParent(SupplyWidget _parent)
    {
        m_parent = _parent;
    }

    /// <summary>
    /// An empty msg hides both the label and the frame. Any other value shows them. The compel key
    /// gets the explain frame; every other value is looked up through LanguageManager and drawn in
    /// the parent's red.
    /// </summary>
    public void SetMiddleMessage(string msg)
    {
        
        if(msg == string.Empty)
        {
            middle_messgeLabel.gameObject.SetActive(false);
            middle_messageFrame.gameObject.SetActive(false);
        }
        else
        {
            middle_messgeLabel.gameObject.SetActive(true);
            middle_messageFrame.gameObject.SetActive(true);
        }

        // This is the same key OutCompelEffect passes. The frame sprite is changed first, and
        // MakePixelPerfect then resizes the frame to that sprite. The label is then sized to
        // match, so the longer explanatory text gets the larger frame.
        if(msg ==  "强制加弹")
        {
            middle_messgeLabel.color = Color.white;
            middle_messageFrame.spriteName = "supply_middle_explain_frame";
            middle_messageFrame.MakePixelPerfect();
            middle_messgeLabel.width = middle_messageFrame.width;
            middle_messgeLabel.height = middle_messageFrame.height;
            middle_messgeLabel.text = "\n" + LanguageManager.GetString("点击强制加弹按钮可在检测不到车辆的情况下强行打开加弹闸口，请谨慎使用");
        }
        else
        {
            // The empty message also comes through this branch, so a hidden label still gets its
            // text, colour and size reset.
            middle_messgeLabel.text = LanguageManager.GetString(msg);
            middle_messgeLabel.color = m_parent.redColor;
            middle_messageFrame.spriteName = "supply_warningpanel";
            middle_messageFrame.MakePixelPerfect();
            middle_messgeLabel.width = middle_messageFrame.width;
            middle_messgeLabel.height = middle_messageFrame.height;
        }
    }

    /// <summary>
    /// Each object is checked with activeSelf first, so only an object that is still shown gets
    /// SetActive(false).
    /// </summary>
    public void HideMiddleMessage()
    {
        if(middle_messgeLabel.gameObject.activeSelf)
        {
            middle_messgeLabel.gameObject.SetActive(false);
           
        }
        if(middle_messageFrame.gameObject.activeSelf)
        {
            middle_messageFrame.gameObject.SetActive(false);
        }
    }
}
