/*
 * Keeps a health-bar image in step with a robot's current and maximum HP. Each frame, the local
 * player's robot copies HP from the referee data into its synced network data, while other robots
 * read HP from that network data. Both paths go through the HP and MaxHp setters, which redraw the
 * bar only when a value changes.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(RefereeSystem))]
public class RobotHp : MonoBehaviour
{
    [SerializeField] RefereeSystem refereeRobot;
    [SerializeField] private int maxHp=100;
    [SerializeField] Image hpSlider;
    [SerializeField] int curHp;

    RobotSync m_robotSync;

    public int HP
    {
        get => curHp;
        set {
            if (curHp == value)
                return;
            curHp = value;
            UpdateHpShow();
        }
    }

    public int MaxHp
    {
        get => maxHp;
        set {
            if (maxHp == value)
                return;
            maxHp = value;
            UpdateHpShow();
        }
    }

    // Use this for initialization
    void Start()
    {

        m_robotSync = gameObject.GetComponent<RobotSync>();

        // The first fill uses the serialized values, e.g. curHp 50 of maxHp 100 gives 0.5.
        hpSlider.fillAmount = (float)curHp / (float)maxHp;
        // User ids 101 to 109 and 111 to 119 each get a fixed bar tint, and any other id keeps the
        // image's existing color.
        if (refereeRobot.networkId.userid>=101 && refereeRobot.networkId.userid<=109)
        {
            hpSlider.color = new Color32(254, 69, 69, 255);
        }
        else if (refereeRobot.networkId.userid >= 111 && refereeRobot.networkId.userid <= 119)
        {
            hpSlider.color = new Color32(21, 142, 250, 255);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (m_robotSync.networkId.bLocalPlayer)
        {
            if( maxHp != refereeRobot.robotData.downRobotData.maxhp)
                MaxHp = refereeRobot.robotData.downRobotData.maxhp;
            if (HP != refereeRobot.robotData.downRobotData.curhp)
                HP = refereeRobot.robotData.downRobotData.curhp;

            // Publishes the values into robotNetData, the same fields that non-local robots read
            // in the else branch.
            m_robotSync.robotNetData.curhp = HP;
            m_robotSync.robotNetData.maxhp = MaxHp;
        }
        else
        {
            HP = m_robotSync.robotNetData.curhp;
            MaxHp = m_robotSync.robotNetData.maxhp;
        }
        
    }
    public void UpdateHpShow()
    {
        // A zero maximum leaves the previous fill in place instead of dividing by zero.
        if (maxHp == 0)
            return;
        hpSlider.fillAmount = (float)curHp/(float)maxHp;
    }
}
