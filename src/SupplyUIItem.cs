/*
 * Drives one gate panel, left or right as set by itemstate. Every frame it reads that side's
 * SupplyDataItem from the parent SupplyWidget and turns its effect code into sprites, badge
 * visibility and the enabled state of the compel and add-bullet buttons. Start caches each add
 * button's sprite, collider and child label and hooks up the click handlers. A click on an add
 * button formats a "-supplyfreed" command with the side's gate index, the local robot ID and the
 * amount, and sends it as a GM command protocol message. A click on the compel button only sets
 * the side's effect to 6, which the next Update draws.
 */
using UnityEngine;

public class SupplyUIItem : MonoBehaviour
{
    public enum ItemState
    {
        left,
        right
    }
    /// <summary>
    /// Chooses whether Update and the click handlers use the parent's leftData/leftIndex or its
    /// rightData/rightIndex.
    /// </summary>
    public ItemState itemstate;
    public UISprite sp_robot;
    public UISprite sp_compel;
    public UISprite sp_occupy;
    public UIButton btn_compel;
    public UISprite sp_colorBar;
    public UILabel compelLabel;
    public UILabel occupyLabel;
    public UILabel inCompelLabel;
    public UIButton btn_add50;
    public UIButton btn_add100;
    public UIButton btn_add200;

    /// <summary>
    /// Filled in Start from the three add buttons. All are null until Start has run, so no button
    /// method may be called before that.
    /// </summary>
    private UISprite sp_add50;
    private UISprite sp_add100;
    private UISprite sp_add200;
    private UILabel label_add50;
    private UILabel label_add100;
    private UILabel label_add200;
    private BoxCollider collider_add50;
    private BoxCollider collider_add100;
    private BoxCollider collider_add200;

    private SupplyWidget m_parent;
    private ClientDataManager m_data;

    private int m_bullets;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;

        compelLabel.text = LanguageManager.GetString("强制加弹");
        occupyLabel.text = LanguageManager.GetString("占用");
        inCompelLabel.text = LanguageManager.GetString("强制加弹");

        sp_add50 = btn_add50.GetComponent<UISprite>();
        sp_add100 = btn_add100.GetComponent<UISprite>();
        sp_add200 = btn_add200.GetComponent<UISprite>();

        collider_add50 = btn_add50.GetComponent<BoxCollider>();
        collider_add100 = btn_add100.GetComponent<BoxCollider>();
        collider_add200 = btn_add200.GetComponent<BoxCollider>();

        label_add50 = btn_add50.GetComponentInChildren<UILabel>();
        label_add100 = btn_add100.GetComponentInChildren<UILabel>();
        label_add200 = btn_add200.GetComponentInChildren<UILabel>();

        // Handlers are added in Start, so each button gets one handler per Start call.
        btn_compel.onClick.Add(new EventDelegate(OnCompelAddBullet));
        btn_add50.onClick.Add(new EventDelegate(OnAdd50Bullets));
        btn_add100.onClick.Add(new EventDelegate(OnAdd100Bullets));
        btn_add200.onClick.Add(new EventDelegate(OnAdd200Bullets));
    }

    // Update is called once per frame
    void Update()
    {
        // m_parent must already be set by InitParent. The two checks cover both enum values, so
        // exactly one side is drawn each frame.
        if (itemstate == ItemState.left)
        {
            SwitchEffect(m_parent.leftData);
        }
        if (itemstate == ItemState.right)
        {
            SwitchEffect(m_parent.rightData);
        }
    }

    /// <summary>
    /// Checks the codes in a fixed order and applies at most one effect. A code outside 1–8, such
    /// as 0, changes nothing, so the panel keeps its last look. Only codes 6 and 7 reach
    /// UpdateBulletNumber; every other matched code disables all add buttons.
    /// </summary>
    private void SwitchEffect(SupplyDataItem item)
    {
        if (item.effect == 1)
        {
            ClientOfflineEffect();
            return;
        }

        // Code 8 gets the same dark robot, gray lamp and hidden badges as code 1.
        if (item.effect == 8)
        {
            ClientOfflineEffect();
            return;
        }

        if (item.effect == 4)
        {
            SupplyFreedEffect(item);
            return;
        }

        if (item.effect == 3)
        {
            SupplyOccupyEffect();
            return;
        }

        if (item.effect == 2)
        {
            UsableBulletIsEmptyEffect();
            return;
        }

        if (item.effect == 5)
        {
            OutCompelEffect();
            return;
        }

        if (item.effect == 6)
        {
            InCompelEffect();
            return;
        }

        if (item.effect == 7)
        {
            NormolEffect();
            return;
        }



    }

    private void ClientOfflineEffect()
    {
        DisableAllBtn();
        sp_robot.spriteName = "supply_robot_dark";
        sp_colorBar.spriteName = "supply_lamp_gray";
        DisableOccupyAndCompel();

    }

    private void UsableBulletIsEmptyEffect()
    {
        DisableAllBtn();
        sp_robot.spriteName = "supply_robot_dark";
        sp_colorBar.spriteName = "supply_lamp_gray";
        DisableOccupyAndCompel();
    }

    /// <summary>
    /// Disables all add buttons, then marks only the button whose amount equals Supply.makeBullets.
    /// Example: makeBullets = 100 gives sp_add100 the in-progress sprite; a value that is not 50,
    /// 100 or 200 marks none.
    /// </summary>
    private void SupplyFreedEffect(SupplyDataItem item)
    {
        DisableAllBtn();
        sp_colorBar.spriteName = "supply_lamp_yellow";
        if (item.Supply.makeBullets == 50)
        {
            sp_add50.spriteName = "supply_button_addbulleting";
        }
        if (item.Supply.makeBullets == 100)
        {
            sp_add100.spriteName = "supply_button_addbulleting";
        }
        if (item.Supply.makeBullets == 200)
        {
            sp_add200.spriteName = "supply_button_addbulleting";
        }
        // On the local robot's gate the robot is lit and no badge is shown. On another robot's
        // gate the compel sprite is shown instead.
        if (item.isSelf)
        {
            SetOccupyAndCompel(false, false, false);
            sp_robot.spriteName = "supply_robot_light";
        }
        else
        {
            SetOccupyAndCompel(false, true, false);
            sp_robot.spriteName = "supply_robot_dark";
        }
    }

    private void SupplyOccupyEffect()
    {
        DisableAllBtn();
        sp_robot.spriteName = "supply_robot_dark";
        sp_colorBar.spriteName = "supply_lamp_red";
        SetOccupyAndCompel(true, false, false);
    }

    private void OutCompelEffect()
    {
        DisableAllBtn();
        sp_robot.spriteName = "supply_robot_dark";
        sp_colorBar.spriteName = "supply_lamp_gray";
        SetOccupyAndCompel(false, false, true);
    }

    /// <summary>
    /// Unlike the other non-normal effects, this one does not disable all buttons.
    /// UpdateBulletNumber re-enables them by reserve, so amounts can still be picked after compel
    /// is entered.
    /// </summary>
    private void InCompelEffect()
    {
        sp_robot.spriteName = "supply_robot_dark";
        sp_colorBar.spriteName = "supply_lamp_yellow";
        SetOccupyAndCompel(false, true, false);
        UpdateBulletNumber();

    }

    /// <summary>
    /// The buttons are set from the reserve first, and then the badges and compel button are
    /// hidden.
    /// </summary>
    private void NormolEffect()
    {
        UpdateBulletNumber();
        DisableOccupyAndCompel();
        sp_robot.spriteName = "supply_robot_light";
        sp_colorBar.spriteName = "supply_lamp_green";
    }

    private void DisableOccupyAndCompel()
    {
        sp_occupy.gameObject.SetActive(false);
        sp_compel.gameObject.SetActive(false);
        btn_compel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The arguments are, in order, the occupy sprite, the compel sprite and the compel button.
    /// Example: (true, false, false) shows only the occupy badge.
    /// </summary>
    private void SetOccupyAndCompel(bool occupySp, bool compelSp, bool compelBtn)
    {
        sp_occupy.gameObject.SetActive(occupySp);
        sp_compel.gameObject.SetActive(compelSp);
        btn_compel.gameObject.SetActive(compelBtn);
    }

    private void DisableAllBtn()
    {
        DisableButton50();
        DisableButton100();
        DisableButton200();
    }

    private void EnableAllBtn()
    {
        ActivableButton50();
        ActivableButton100();
        ActivableButton200();

    }

    /// <summary>
    /// Buttons unlock by reserve: 120 rounds enables 50 and 100 but not 200; below 50 none.
    /// </summary>
    private void UpdateBulletNumber()
    {
        // Read from the parent each call, so the buttons follow the reserve frame by frame. A
        // negative value takes the first branch and disables all three.
        m_bullets = m_parent.allBullets;
        if (m_bullets < 50)
        {
            DisableButton50();
            DisableButton100();
            DisableButton200();
        }
        else if (m_bullets >= 50 && m_bullets < 100)
        {
            ActivableButton50();
            DisableButton100();
            DisableButton200();
        }
        else if (m_bullets >= 100 && m_bullets < 200)
        {
            ActivableButton50();
            ActivableButton100();
            DisableButton200();
        }
        else if (m_bullets >= 200)
        {
            ActivableButton50();
            ActivableButton100();
            ActivableButton200();
        }

    }

    /// <summary>
    /// Only the local data's effect changes here; nothing is sent. The next Update shows it through
    /// InCompelEffect, and SupplyWidget.OnDisable sets it back to 0.
    /// </summary>
    private void OnCompelAddBullet()
    {
        if (itemstate == ItemState.left)
        {
            m_parent.leftData.effect = 6;
        }

        if (itemstate == ItemState.right)
        {
            m_parent.rightData.effect = 6;
        }
    }

    public void InitParent(SupplyWidget _parent)
    {
        m_parent = _parent;
    }

    /// <summary>
    /// Sets the NGUI state to Disabled for the grey look, and turns off the collider so the button
    /// no longer gets clicks.
    /// </summary>
    public void DisableButton50()
    {
        
        btn_add50.state = UIButtonColor.State.Disabled;
        collider_add50.enabled = false;
    }

    /// <summary>
    /// The state is reset only when it is Disabled, so a hover or pressed state is left alone; the
    /// collider is always turned back on.
    /// </summary>
    public void ActivableButton50()
    {
        if(btn_add50.state ==UIButtonColor.State.Disabled)
        {
            btn_add50.state = UIButtonColor.State.Normal;
        }
        collider_add50.enabled = true;
        
    }

    private void DisableButton100()
    {
        
        btn_add100.state = UIButtonColor.State.Disabled;
        collider_add100.enabled = false;
    }

    public void ActivableButton100()
    {
        if (btn_add100.state == UIButtonColor.State.Disabled)
        {
            btn_add100.state = UIButtonColor.State.Normal;
        }
        collider_add100.enabled = true;
        
    }

    private void DisableButton200()
    {
        
        btn_add200.state = UIButtonColor.State.Disabled;
        collider_add200.enabled = false;
    }

    public void ActivableButton200()
    {
        if (btn_add200.state == UIButtonColor.State.Disabled)
        {
            btn_add200.state = UIButtonColor.State.Normal;
        }
        collider_add200.enabled = true;

    }

    /// <summary>
    /// Sends the request for the side's gate index, then deactivates this item's parent GameObject.
    /// </summary>
    private void OnAdd50Bullets()
    {
        Debug.Log("请求加弹50");
        if (itemstate == ItemState.left)
        {
            SendGMOrder("-supplyfreed {0} {1} {2}", m_parent.leftIndex, m_data.rdata.robotID, 50);
        }
        if (itemstate == ItemState.right)
        {
            SendGMOrder("-supplyfreed {0} {1} {2}", m_parent.rightIndex, m_data.rdata.robotID, 50);
        }
        this.transform.parent.gameObject.SetActive(false);
    }

    private void OnAdd100Bullets()
    {
        Debug.Log("请求加弹100");

        if (itemstate == ItemState.left)
        {
            SendGMOrder("-supplyfreed {0} {1} {2}", m_parent.leftIndex, m_data.rdata.robotID, 100);
        }
        if (itemstate == ItemState.right)
        {
            SendGMOrder("-supplyfreed {0} {1} {2}", m_parent.rightIndex, m_data.rdata.robotID, 100);
        }
        this.transform.parent.gameObject.SetActive(false);
    }

    private void OnAdd200Bullets()
    {

        Debug.Log("请求加弹200");
        if (itemstate == ItemState.left)
        {
            SendGMOrder("-supplyfreed {0} {1} {2}", m_parent.leftIndex, m_data.rdata.robotID, 200);
        }
        if (itemstate == ItemState.right)
        {
            SendGMOrder("-supplyfreed {0} {1} {2}", m_parent.rightIndex, m_data.rdata.robotID, 200);
        }
        this.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: gate index 1, robot ID 3 and amount 50 give "-supplyfreed 1 3 50", which is 19
    /// characters.
    /// </summary>
    private void SendGMOrder(string order, params object[] args)
    {
        order = string.Format(order, args);
        GameMangerCommand gm = new GameMangerCommand();
        // The fixed 128-byte buffer starts zeroed, and the command is copied to offset 0. A
        // command longer than 128 UTF-8 bytes makes CopyTo throw.
        gm.cmd = new byte[128];
        System.Text.Encoding.UTF8.GetBytes(order).CopyTo(gm.cmd, 0);
        // The length is the string's character count cast to byte, which equals the byte count
        // only for single-byte UTF-8 text.
        gm.len = (byte)order.Length;
        byte[] command = ProtoManager.StructToBytes(gm);
        UINetManager.Instance.SendProto(ProtoDef.GMCommand, command);
    }
}
