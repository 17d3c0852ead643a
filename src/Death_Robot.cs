/*
 * Shows one robot's death notice for showTime seconds and then destroys itself, which lets
 * DeathWidget move on to its next queued message. Play picks the icon sprite from the death ID and
 * the detail text from the server-kill and first-blood flags.
 */
using UnityEngine;

public class Death_Robot : MonoBehaviour
{
    public float showTime;
    public UISprite icon;
    public UILabel textDetail;
    private ClientDataManager m_data;
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        showTime -= Time.deltaTime;
        if (showTime < 0)
        {
            Destroy(gameObject);
        }
    }


    public void Play(MidMessageInfo info)
    {
        // Fetched again here because DeathWidget calls Play right after Instantiate, before Start
        // has run.
        m_data = ClientDataManager.Instance;
        string iconstr = string.Empty;
        string iconNum = string.Empty;
        if (info.robotid_death >= 1 && info.robotid_death <= 7)
        {
            iconstr = @"kill_red";
        }
        else if (info.robotid_death >= 11 && info.robotid_death <= 17)
        {
            iconstr = @"kill_blue";
        }

        // IDs 1 to 7 become "kill_red" plus the ID, and IDs 11 to 17 become "kill_blue" plus the
        // ID minus 10. Example: ID 13 gives kill_blue3. Any other ID leaves the sprite name empty.
        if (info.robotid_death >= 1 && info.robotid_death <= 7)
        {
            iconNum = info.robotid_death.ToString();
            iconstr = @"kill_red" + iconNum;
        }

        if (info.robotid_death >= 11 && info.robotid_death <= 17)
        {
            iconNum = (info.robotid_death - 10).ToString();
            iconstr = @"kill_blue" + iconNum;
        }

        icon.spriteName = iconstr;
        if (info.isServerKill)
        {
            textDetail.text = "判罚死亡";
        }
        else
        {
            textDetail.text = "阵亡";
        }

        // First blood overrides the text set above, using the same side rule as DeathWidget: a
        // death ID of 11 or higher reads as the own side for team 1 and the enemy for team 2.
        if (info.isFirstBlood)
        {
            if (m_data.ClientTeamID == 1)
            {
                if (info.robotid_death >= 11)
                {
                    textDetail.text = "我方获得第一滴血";
                }
                else
                {
                    textDetail.text = "敌方获得第一滴血";
                }
            }
            if (m_data.ClientTeamID == 2)
            {
                if (info.robotid_death >= 11)
                {
                    textDetail.text = "敌方获得第一滴血";
                }
                else
                {
                    textDetail.text = "我方获得第一滴血";
                }

            }
        }
    }
}
