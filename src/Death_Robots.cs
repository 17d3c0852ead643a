/*
 * Shows a killer-and-victim notice for showTime seconds and then destroys itself. Play maps both
 * robot IDs to icon sprite names. The overload that takes a detail string sets the label first and
 * then does the same mapping.
 */
using UnityEngine;

public class Death_Robots : MonoBehaviour
{
    public float showTime;
    public UISprite deathIcon;
    public UISprite killerIcon;
    [TranslateText]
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

    public void Play(MidMessageInfo info, string detail)
    {
        textDetail.text = detail;
        Play(info);
    }

    public void Play(MidMessageInfo info)
    {
        // Fetched here because Play runs on a freshly instantiated prefab, before its Start.
        m_data = ClientDataManager.Instance;

        string deathStr = GetRobotInfo(info.robotid_death);
        string killerStr = GetRobotInfo(info.robotid_killer);
        deathIcon.spriteName = deathStr;
        killerIcon.spriteName = killerStr;

    }

    private string GetRobotInfo(byte robotId)
    {
        string iconInfo = string.Empty;
        int showID = robotId;

        // Example: ID 5 gives kill_red5 and ID 15 gives kill_blue5. IDs outside 1–7 and 11–17,
        // including a killer ID of 0, return an empty name.
        if (robotId >= 1 && robotId <= 7)
        {
            iconInfo = @"kill_red" + showID;
        }
        else if (robotId >= 11 && robotId <= 17)
        {
            showID = robotId - 10;
            iconInfo = @"kill_blue" + showID;
        }

        return iconInfo;
    }
}
