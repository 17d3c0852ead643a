/*
 * Creates and removes minimap markers for robot slots 1 to 19 as their join state changes, storing
 * each under its slot index. Slots 8 and 18 never get a marker; UpdateBaseIcon shows or hides the
 * red and blue base sprites from those slots' join state instead. For client team 1 or 2, markers
 * of the other team are created but deactivated. The local robot's marker is moved last among its
 * siblings in any frame where a marker was added.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapPlayerManager : MonoBehaviour
{
    public GameObject prefabPlayer;
    GameObject[] players;
    public UISprite spRedBase;
    public UISprite spBlueBase;

    //飞机 被打击等
    public UISprite spAirplaneRed;
    public UISprite spAirplaneBlue;

    private ClientDataManager m_data;
    private RobotUIData[] m_robotsData;

    /// <summary>
    /// Assigned in the constructor, so Instance returns the most recently constructed manager.
    /// </summary>
    private static MapPlayerManager instance = null;

    public static MapPlayerManager Instance
    {
        get
        {
            return instance;
        }
    }

    private MapPlayerManager()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        m_robotsData = m_data.robotsData;
        // Twenty slots let robot IDs index the array directly; the loop below never touches slot
        // 0.
        players = new GameObject[20];
        spRedBase.gameObject.SetActive(true);
        spBlueBase.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        bool bNewRobot = false;
        for (int i = 1; i < 20; i++)
        {
            //机器人加入
            if (players[i] == null && m_robotsData[i].robotStatus.joinState == true)
            {
                if (i == 8 || i == 18)
                {
                    continue;
                }
                bNewRobot = true;
                players[i] = GameObject.Instantiate(prefabPlayer, transform, false);
                players[i].GetComponent<MapPlayer>().RobotID = (byte)i;
                players[i].GetComponent<MapPlayer>().UpdateIcon();
                // Team 1 hides slots 11 to 18 and team 2 hides slots 1 to 8; any other team ID
                // leaves every marker visible.
                if(ClientDataManager.Instance.ClientTeamID == 1)
                {
                    if(i>= 11 && i <= 18)
                    {
                        players[i].SetActive(false);
                    }
                }
                else if (ClientDataManager.Instance.ClientTeamID == 2)
                {
                    if (i >= 1 && i <= 8)
                    {
                        players[i].SetActive(false);
                    }
                }
            }

            //机器人退出
            if (players[i] != null && m_robotsData[i].robotStatus.joinState == false)
            {
                Destroy(players[i]);
                players[i] = null;
            }
        }
      
        // This brace-less if governs the if below. The local robot's marker is reordered only when
        // a marker was added this frame, and rdata.robotID must be below 20 to index players.
        if(bNewRobot)
        //自身
        if (players[m_data.rdata.robotID] != null)
        {
            players[m_data.rdata.robotID].transform.SetAsLastSibling();
        }
    }

    public void UpdateBaseIcon()
    {
        if (m_data.robotsData[8].robotStatus.joinState)
        {
            spRedBase.gameObject.SetActive(true);
        }
        else
        {
            spRedBase.gameObject.SetActive(false);
        }
        if (m_data.robotsData[18].robotStatus.joinState)
        {
            spBlueBase.gameObject.SetActive(true);
        }
        else
        {
            spBlueBase.gameObject.SetActive(false);
        }
    }
}
