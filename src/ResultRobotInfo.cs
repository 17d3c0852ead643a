/*
 * Fills one robot's entry on the result screen. Awake finds the ResultPanel two levels up, the
 * robotType setter picks a head sprite from that panel by type and team, and Start writes a short
 * name from RobotID. IDs 1 to 5 get red sprites and all other IDs get blue.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultRobotInfo : MonoBehaviour
{
    public byte RobotID;

    private byte m_robotType;
    public byte robotType
    {
        get { return m_robotType; }
        set
        {
            if (m_robotType != value)
            {
                m_robotType = value;
            }
            // The sprite is reapplied even when the value is unchanged, and the setter reads
            // m_panel, so it must be used after Awake.
            SetRobotType_Internal(m_robotType);
        }
    }

    private ResultPanel m_panel;

    public Image imgHead;
    public Text textName;

    private string m_robotName;

    void SetRobotType_Internal(byte type)
    {
        // Types 1, 2 and 3 choose the infantry, hero and sapper sprites; any other value leaves
        // the current sprite.
        switch (type)
        {
            case 2:
                if (RobotID >= 1 && RobotID <= 5)
                {
                    imgHead.sprite = m_panel.spRedHero;
                }
                else
                {
                    imgHead.sprite = m_panel.spBlueHero;
                }
                break;
            case 1:
                if (RobotID >= 1 && RobotID <= 5)
                {
                    imgHead.sprite = m_panel.spRedInfantry;
                }
                else
                {
                    imgHead.sprite = m_panel.spBlueInfantry;
                }
                break;
            case 3:
                if (RobotID >= 1 && RobotID <= 5)
                {
                    imgHead.sprite = m_panel.spRedSapper;
                }
                else
                {
                    imgHead.sprite = m_panel.spBlueSapper;
                }
                break;

        }
    }

    void Awake()
    {
        m_panel = transform.parent.parent.GetComponent<ResultPanel>();
    }

    // Use this for initialization
    void Start()
    {
        // A type of 128 leaves the name untouched; this check only sees a type assigned before
        // Start runs.
        if (m_robotType == 128)
        {
            return;
        }
        // IDs 1 to 8 show as R1 to R8, and 11 to 18 show as B1 to B8, so 13 gives B3; any other ID
        // leaves the text as it is.
        if (RobotID >= 1 && RobotID <= 8)
        {
            textName.text = "R" + RobotID;
        } else if (RobotID >= 11 && RobotID <= 18)
        {
            textName.text = "B" + (RobotID-10);
        }
    }
}
