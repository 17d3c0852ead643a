/*
 * Restores the last chosen robot from ./Login.bin, sends a login or logout through UILoginManager
 * when the button is clicked, and shows the result. Update polls ClientDataManager.LoginStatus
 * and, when it changes, switches the button label, the indicator sprite and the dropdown lock.
 * Login status events from the notifier only refresh the status text. The button label doubles as
 * state, because the click handler chooses between login and logout by comparing it with "Login".
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

public class LoginWidget : MonoBehaviour
{

    public UIButton btnLogin;
    public UILabel labelLogin;
    public UIPopupList dropRobotID;
    public UILabel popRobotId;
    public UISprite imgSig;
    [TranslateText]
    public UILabel textLoginStatus;

    private int m_loginState = 0;

    private ClientDataManager m_data;
    INotifier notifier = null;
    private UIPanel dropdownlist;

    // Use this for initialization
    void Start()
    {
        notifier = new Notifier(ThreadPool.MainLoop);
        m_data = ClientDataManager.Instance;
        if (!File.Exists("./Login.bin"))
        {
            dropRobotID.Set(dropRobotID.items[0], true);
            popRobotId.text = dropRobotID.items[0];
        }
        else
        {
            FileStream fs = File.Open("./Login.bin", FileMode.Open);
            int id = fs.ReadByte();
            fs.Close();
            // IDs of 11 and up map past the first six dropdown items. For example, a stored 12
            // gives index 12 - 11 + 6 = 7, while a stored 3 gives index 2.
            if (id >= 1 + 10)
            {
                popRobotId.text = dropRobotID.items[id - (1 + 10) + 6];
            }
            else
            {
                popRobotId.text = dropRobotID.items[id - 1];
            }
        }

        btnLogin.onClick.Add(new EventDelegate(OnBtnClick_Login));
        // The handler is registered on a notifier bound to the main loop, and OnDestroy clears it.
        notifier.AddEvent<UILoginStatusEvent>(EventDef.UILoginStatus, OnLoginStatus);

        textLoginStatus.text = LanguageManager.GetString("状态：") + LanguageManager.GetString("未登录");
    }



    private void OnLoginStatus(UILoginStatusEvent ev)
    {
        UpdateLoginStatus(ev.msg);
    }

    void UpdateLoginStatus(string str)
    {
        // An empty message leaves the label as it is.
        if (str == string.Empty)
        {
            return;
        }
        // Only the exact success message turns green; any other message, including the
        // not-logged-in one, turns the text red.
        if(str == "登录成功")
        {
            textLoginStatus.color = Color.green;
        }
        else
        {
            textLoginStatus.color = Color.red;
        }
        textLoginStatus.text = LanguageManager.GetString("状态：") + LanguageManager.GetString(str);
    }

    private void OnDestroy()
    {
        if (notifier!=null)
        {
            notifier.Clear();
        }
    }

    void Update()
    {
        // m_loginState starts at 0, so a status of 0 on the first frame triggers no refresh and
        // the initial text from Start stays.
        if (m_loginState != m_data.LoginStatus)
        {
            m_loginState = m_data.LoginStatus;
            // States other than 0 and 1 update m_loginState but change nothing on screen.
            if (m_loginState == 0)
            {
                imgSig.color = Color.clear;
                labelLogin.text = "Login";
                dropRobotID.enabled = true;
                UpdateLoginStatus("未登录");
            }
            else if (m_loginState == 1)
            {
                labelLogin.text = "Logout";
                imgSig.color = Color.white;
                dropRobotID.enabled = false;
                UpdateLoginStatus("登录成功");
            }
        }

        // While an NGUI popup is open, the list panel, found by name three levels up, is raised to
        // sorting order 4. Once the reference is set, the next frame takes the else branch and
        // clears it, so while the list stays open the lookup repeats every other frame.
        if(UIPopupList.isOpen&& dropdownlist == null)
        {
            Transform obj=this.transform.parent.parent.parent.Find("Drop-down List");
            dropdownlist = obj.gameObject.GetComponent<UIPanel>();
            dropdownlist.useSortingOrder = true;
            dropdownlist.sortingOrder = 4;
        }
        else
        {
            dropdownlist = null;
        }
    }

    /// <summary>
    /// 模拟点击登录注销事件
    /// </summary>
    void OnBtnClick_Login()
    {
        // Item text is taken as a team word and a number separated by a space. Red keeps the
        // number and any other word adds 10, so "Red 3" sends 3 and a non-red 2 sends 12.
        if (labelLogin.text == "Login")
        {
            int _id = 0;
            string[] strID=popRobotId.text.Split(' ');
            if (strID[0] == "Red")
            {
                _id = int.Parse(strID[1]);
            }
            else
            {
                _id = int.Parse(strID[1]) + 10;
            }
            UILoginManager.Instance.Login((byte)_id, "RoboMaster");
        }
        else
        {
            UILoginManager.Instance.Manual = true;
            UILoginManager.Instance.Logout();
        }

    }
}
