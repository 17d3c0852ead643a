/*
 * Draws one teammate's HP icon for robotid from ClientDataManager.robotsData. When the robot's
 * type changes, it picks the alive and dead sprites from the TeamatesHP on its parent by type and
 * side, and takes the max HP from fixHP. Every frame it checks the current and max HP against
 * cached values and redraws the fill and ID colour only when they change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamateHeadHP : MonoBehaviour
{
    /// <summary>
    /// Fixed team colours for the ID text, used while HP is above zero.
    /// </summary>
    private static Color ColorRed = new Color(0xFD / 255f, 0x49 / 255f, 0x3F / 255f);
    private static Color ColorBlue = new Color(0f, 0x91 / 255f, 0xFc / 255f);

    public Image hpslider;
    public Image imgDead;
    public Text textID;
    public int robotid;

    private byte robotType;
    private ClientDataManager m_data;
    private TeamatesHP m_teamates;
    /// <summary>
    /// Starts at -1, so the first Update redraws unless curHP is itself -1.
    /// </summary>
    private int m_hp = -1;
    private int m_maxHp = 2000;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        // Needs a TeamatesHP on the direct parent; every sprite choice in Update reads from it.
        m_teamates = transform.parent.GetComponent<TeamatesHP>();
        textID.color = Color.gray;
    }

    // Update is called once per frame
    void Update()
    {
        // robotType starts at 0, so a robot whose type stays 0 never enters this block and keeps
        // the starting max of 2000.
        if (robotType != m_data.robotsData[robotid].robotType)
        {
            robotType = m_data.robotsData[robotid].robotType;
            switch (robotType)
            {
                case 2://英雄
                    {
                        // Robot IDs up to 8 get the red-named sprite; any higher ID gets the blue
                        // one.
                        if (robotid <= 8)
                        {
                            hpslider.sprite = m_teamates.spHeroRedAlive;
                        }
                        else
                        {
                            hpslider.sprite = m_teamates.spHeroBlueAlive;
                        }
                        imgDead.sprite = m_teamates.spHeroDead;

                        break;
                    }
                case 1://步兵
                    {
                        if (robotid <= 8)
                        {
                            hpslider.sprite = m_teamates.spInfantryRedAlive;
                        }
                        else
                        {
                            hpslider.sprite = m_teamates.spInfantryBlueAlive;
                        }
                        imgDead.sprite = m_teamates.spInfantryDead;
                        break;
                    }
                case 3://工兵
                    {
                        if (robotid <= 8)
                        {
                            hpslider.sprite = m_teamates.spSapperRedAlive;
                        }
                        else
                        {
                            hpslider.sprite = m_teamates.spSapperBlueAlive;
                        }
                        imgDead.sprite = m_teamates.spSapperDead;
                        break;
                    }
                // Type 5 uses the same sprites as type 3.
                case 5:
                    {
                        if (robotid <= 8)
                        {
                            hpslider.sprite = m_teamates.spSapperRedAlive;
                        }
                        else
                        {
                            hpslider.sprite = m_teamates.spSapperBlueAlive;
                        }
                        imgDead.sprite = m_teamates.spSapperDead;
                        break;
                    }
                default: m_maxHp = 2000;
                    if (robotid <= 8)
                    {
                        hpslider.sprite = m_teamates.spInfantryRedAlive;
                    }
                    else
                    {
                        hpslider.sprite = m_teamates.spInfantryBlueAlive;
                    }
                    imgDead.sprite = m_teamates.spInfantryDead;
                    break;
            }
            // Runs after every branch, so the max always comes from fixHP, whatever the switch
            // set.
            m_maxHp = m_data.robotsData[robotid].fixHP;
        }

        // A new max of a known type redraws the fill.
        if (robotType != 0 && m_maxHp != m_data.robotsData[robotid].fixHP)
        {
            m_maxHp = m_data.robotsData[robotid].fixHP;
            m_hp = -1;
        }
        // A change of max sets m_hp to -1 just above, so this block also runs then, even if curHP
        // has not changed.
        if (m_hp != m_data.robotsData[robotid].curHP)
        {
            m_hp = m_data.robotsData[robotid].curHP;
            // A max of 0 gives an empty fill instead of a division by zero. Example: curHP 1500
            // with max 2000 gives fillAmount 0.75.
            if (m_maxHp == 0)
            {
                hpslider.fillAmount = 0;
            }
            else
            {
                hpslider.fillAmount = (float)m_hp / (float)m_maxHp;
            }

            // Zero HP turns the ID gray. IDs 1–8 and 11–18 get red or blue; any other ID keeps its
            // last colour.
            if (m_hp == 0)
            {
                textID.color = Color.gray;
            }
            else if (robotid >= 1 && robotid <= 8)
            {
                textID.color = ColorRed;
            }
            else if (robotid >= 11 && robotid <= 18)
            {
                textID.color = ColorBlue;
            }

        }
    }
}
