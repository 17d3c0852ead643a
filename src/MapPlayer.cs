/*
 * Drives one minimap marker for one robot. Setting RobotID picks a team sprite, an ID label and a
 * starting position. Each frame the icon is chosen again from survival state, and the marker is
 * moved and rotated from the robot's position and heading. Positions are scaled from a 28 by 15
 * ground onto a 464 by 256 map centred on the parent, then clamped near its edges. Awake caches
 * the transforms the setter uses, and Instantiate runs Awake before MapPlayerManager assigns
 * RobotID.
 */
using UnityEngine;
using DG.Tweening;

public class MapPlayer : MonoBehaviour
{

    public UISprite m_imgIcon;
    public UILabel m_textID;
    //自身
    Transform selfTrans;
    Transform iconTrans;
    MapPlayerManager mapPlayerMgr;
    //地图
    Transform mapTrans;

    private ClientDataManager m_data;
    private bool m_alive;
    private float m_yawoffset;
    private byte m_robotID;
    /// <summary>
    /// The last applied position. x and y are ground coordinates, and w is the heading used to
    /// rotate the icon.
    /// </summary>
    private Vector4 m_savePos = new Vector4();
    public byte RobotID
    {
        get { return m_robotID; }
        set { SetRobotID(value); }
    }
    /// <summary>
    /// Ground extent in the same units as position x and y, and used as the divisor that maps them
    /// onto the map.
    /// </summary>
    Vector2 groundSize = new Vector2(28, 15);

    // Use this for initialization
    void Awake()
    {
        m_alive = true;
        m_robotID = 0;
        m_data = ClientDataManager.Instance;
        // Requires the marker to be created under a MapPlayerManager, since mapTrans is read from
        // it.
        mapPlayerMgr = GetComponentInParent<MapPlayerManager>();
        iconTrans = m_imgIcon.gameObject.GetComponent<Transform>();

        selfTrans = GetComponent<Transform>();
        mapTrans = mapPlayerMgr.GetComponent<Transform>();

    }

    void SetRobotID(byte _id)
    {
        m_robotID = _id;
        // IDs 1 to 8 are red and IDs 11 to 18 are blue, with the blue label shown as 1 to 8 by
        // subtracting 10. Other IDs keep the prefab sprite, text and position.
        if (m_robotID>=1 && m_robotID <= 8)
        {
            m_imgIcon.spriteName = "Icon_red";
            m_textID.text = m_robotID + string.Empty;
            selfTrans.transform.localPosition = new Vector2(-156, -94);
        }
        else if (m_robotID>=11 && m_robotID <= 18)
        {
            m_imgIcon.spriteName = "Icon_Blue";
            m_textID.text = (m_robotID-10) + string.Empty;
            selfTrans.transform.localPosition = new Vector2(155, 97);
        }

        // UpdateIcon runs right away, so the live survival state and the local-robot check
        // override the team sprite set above.
        UpdateIcon();
    }

    void SetRobotDead()
    {
        if (m_robotID >= 1 && m_robotID <= 8)
        {
            m_imgIcon.spriteName = "Icon_deathRed";
        }
        else if (m_robotID >= 11 && m_robotID <= 18)
        {
            m_imgIcon.spriteName = "Icon_deathBlue";
        }
    }


    // Update is called once per frame
    void Update()
    {
        UpdateIcon();
        UpdateLocation();
    }

    /// <summary>
    /// The local robot shows green. Other living robots show red for IDs up to 8 and blue for 11 to
    /// 18. Dead robots get the team death sprite, with the label white while curRebornCD is
    /// positive and gray otherwise.
    /// </summary>
    public void UpdateIcon()
    {
        m_alive = m_data.robotsData[m_robotID].robotStatus.survivalState;
        if (m_alive)
        {
            //自己
            if (m_robotID == m_data.rdata.robotID)
            {
                m_imgIcon.spriteName = "Icon_Green";
                m_imgIcon.MakePixelPerfect();
                m_textID.color = Color.white;
            }
            else if (m_robotID <= 8)
            {
                m_imgIcon.spriteName = "Icon_red";
                m_imgIcon.MakePixelPerfect();
                m_textID.color = Color.white;
            }
            else if (m_robotID >= 11 && m_robotID <= 18)
            {
                m_imgIcon.spriteName = "Icon_Blue";
                m_imgIcon.MakePixelPerfect();
                m_textID.color = Color.white;
            }
        }
        else
        {
            if(m_data.robotsData[m_robotID].curRebornCD > 0)
            {
                SetRobotDead();
                m_textID.color = Color.white;
            }else
            {
                SetRobotDead();
                m_textID.color = Color.gray;
            }
        }
    }

   


    private void UpdateLocation()
    {
        // Recomputes only when x, y, heading or the map yaw offset change.
        if (m_data.robotsData[m_robotID].position.x != m_savePos.x || m_data.robotsData[m_robotID].position.y != m_savePos.y
            || m_data.robotsData[m_robotID].position.w != m_savePos.w || m_data.MapYawOffset != m_yawoffset)
        {
            m_yawoffset = m_data.MapYawOffset;

            m_savePos = m_data.robotsData[m_robotID].position;

            Vector2 mapsize = new Vector2(464,256);
            Vector2 mapscale = new Vector2(m_savePos.x / groundSize.x, m_savePos.y / groundSize.y);
            mapscale.x = Mathf.Clamp01(mapscale.x);
            mapscale.y = Mathf.Clamp01(mapscale.y);
            // For example, x 14 and y 7.5 map to 14/28*464-232 = 0 and 7.5/15*256-128 = 0, the map
            // centre. An x of 28 gives 232, which LimitPos clamps to 212.
            Vector2 position = new Vector2(m_savePos.x/ groundSize.x * mapsize.x - 232, m_savePos.y / groundSize.y * mapsize.y - 128);
            // Only the icon's transform is rotated, not the marker root that is moved below.
            iconTrans.eulerAngles = new Vector3(0, 0, -(m_savePos.w - m_data.MapYawOffset));
            position = LimitPos(position);
            selfTrans.transform.localPosition = position;
        }
    }

    /// <summary>
    /// The bounds are not symmetric: x stays within -210..212 and y within -106..110.
    /// </summary>
    Vector2 LimitPos(Vector2 position)
    {
        if (position.x < -210)
        {
            position.x = -210;
        }
        if(position.x > 212)
        {
            position.x = 212;
        }
        if (position.y < -106)
        {
            position.y = -106;
        }
        if (position.y > 110)
        {
            position.y = 110;
        }
        return position;
    }

    
}
