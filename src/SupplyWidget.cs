/*
 * Owns the supply screen's shared state: the two SupplyDataItem objects, the gate indices and the
 * bullet reserve, which SupplyMiddle and both SupplyUIItem children read every frame. Start
 * creates the data items and hands itself to the children through InitParent. Update unlocks the
 * cursor, turns off game input and then either marks both sides with code 1 or refreshes them from
 * ClientDataManager. OnDisable gives input and cursor back to the game.
 */
using UnityEngine;

public class SupplyWidget : MonoBehaviour
{
    public Color redColor;
    public Color greenColor;
    public Color yellowColor;

    public UILabel leftLabel;
    public UILabel rightLabel;
    public UILabel label;

    public SupplyMiddle middleWidget;

    public SupplyUIItem leftUI;

    public SupplyUIItem rightUI;


    [HideInInspector]
    public SupplyDataItem leftData;
    [HideInInspector]
    public SupplyDataItem rightData;

    private ClientDataManager m_data;
    private INotifier notifier;

    /// <summary>
    /// Set by team: team 1 uses indices 1 and 2, team 2 uses 3 and 4. Any other team ID keeps the
    /// previous values, which start at 0.
    /// </summary>
    [HideInInspector]
    public int leftIndex;
    [HideInInspector]
    public int rightIndex;
    [HideInInspector]
    public int allBullets;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;

        leftData = new SupplyDataItem();
        rightData = new SupplyDataItem();

        notifier = new Notifier(ThreadPool.MainLoop);

        label.text = LanguageManager.GetString("弹药库储备");
        leftLabel.text = LanguageManager.GetString("左闸(1号)");
        rightLabel.text = LanguageManager.GetString("右闸(2号)");
        notifier.AddEvent(ProtoDef.CurGameProgressAck, OnCurGameProgress);

        middleWidget.InitParent(this);

        leftUI.InitParent(this);
        rightUI.InitParent(this);
    }

    void Update()
    {
        // Runs every frame while shown, so game input stays off for as long as the screen is open.
        GameManager.Instance.bReadUserInput = false;

        if (Cursor.lockState != CursorLockMode.None)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        // When logged out, both sides get code 1 and Update returns early, so the indices and
        // supply data keep their old values.
        if (m_data.LoginStatus != 1)
        {
            leftData.effect = 1;
            rightData.effect = 1;
            return;
        }

        // Only code 1 is cleared, to 0, once the login status is 1 again. Other codes are kept.
        if (leftData.effect == 1)
        {
            leftData.effect = 0;
        }
        if (rightData.effect == 1)
        {
            rightData.effect = 0;
        }

        if (m_data.ClientTeamID == 1)
        {
            leftIndex = 1;
            rightIndex = 2;
        }
        if (m_data.ClientTeamID == 2)
        {
            leftIndex = 3;
            rightIndex = 4;
        }


        UpdateData();
    }

    void OnDisable()
    {
        GameManager.Instance.bReadUserInput = true;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // The null check covers a disable that happens before Start has created the data items.
        // Every code except 1 is reset to 0.
        if (leftData != null && rightData != null)
        {
            if (leftData.effect != 1)
            {
                leftData.effect = 0;
            }
            if (rightData.effect != 1)
            {
                rightData.effect = 0;
            }
        }
    }

    private void UpdateData()
    {
        leftData.Supply = m_data.supplyStatus[leftIndex];
        rightData.Supply = m_data.supplyStatus[rightIndex];
        // The reserve is taken from the left gate's record only.
        allBullets  = leftData.Supply.usableBullets;
    }

    private void OnCurGameProgress(RecvProtoEvent ev)
    {
    }

    private void ClientOffline(string msg)
    {
        middleWidget.SetMiddleMessage(msg);
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so m_data is fetched here as well for the log line.
        if (m_data == null)
        {
            m_data = ClientDataManager.Instance;
        }
        Debug.LogFormat("TeamID:{0} RobotID:{1}", m_data.ClientTeamID, m_data.rdata.robotID);
    }
}
