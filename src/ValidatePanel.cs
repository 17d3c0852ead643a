/*
 * Fills the post-match validation panel from ClientDataManager's result data: team names, scores,
 * total damage labels, base health and guard health. Start sets the guard slots to ids 7 and 17,
 * fills the labels, then spawns six robot rows per team, each of which reads its own data
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValidatePanel : MonoBehaviour {

    public UILabel txt_redName;
    public UILabel txt_blueName;
    public UILabel txt_redScore;
    public UILabel txt_blueScore;

    [TranslateText]
    public UILabel txt_redHits;
    [TranslateText]
    public UILabel txt_blueHits;

    public GameObject prefab_red = null;
    public GameObject prefab_blue = null;

    public Transform grid_red;
    public Transform grid_blue;

    public GuardInfo red_guard;
    public GuardInfo blue_guard;

    public UILabel text_red_guardHp;
    public UILabel text_blue_guardHp;

    private GameObject[] arr_red = null;  // 预制体数组

    private GameObject[] arr_blue = null;// 预制体数组

    public UILabel txt_redbaseHP;
    public UILabel txt_bluebaseHP;

    public UISprite spr_redbaseHP;
    public UISprite spr_bluebaseHP;

    ClientDataManager m_data;

    // Use this for initialization
    void Start () {
        m_data = ClientDataManager.Instance;
        red_guard.SetSlotBaseInfo(7);
        blue_guard.SetSlotBaseInfo(17);
        Init();
        CreateRobotInfo();

        // Guard health shows as current/max only when the result marks the guard connected;
        // otherwise the label is blank.
        if (m_data.ResultInfo.RobotsInfo[7].isConnected)
            text_red_guardHp.text = m_data.ResultInfo.RobotsInfo[7].CurHP + "/" + m_data.ResultInfo.RobotsInfo[7].MaxHP;
        else
            text_red_guardHp.text = string.Empty;
        if (m_data.ResultInfo.RobotsInfo[17].isConnected)
            text_blue_guardHp.text = m_data.ResultInfo.RobotsInfo[17].CurHP + "/" + m_data.ResultInfo.RobotsInfo[17].MaxHP;
        else
            text_blue_guardHp.text = string.Empty;
    }

    //获取对局数据
    void Init()
    {
        txt_redName.text = m_data.teamInfos[0].team_name;
        txt_blueName.text = m_data.teamInfos[1].team_name;
        txt_redScore.text = m_data.ResultInfo.ScoreRed + "";
        txt_blueScore.text = m_data.ResultInfo.ScoreBlue + "";
        txt_redHits.text = LanguageManager.GetString("总伤害") + ":" + m_data.ResultInfo.redHits;
        // The blue label puts the number first and the localized text after it, the reverse of the
        // red label.
        txt_blueHits.text = m_data.ResultInfo.blueHits + ":" + LanguageManager.GetString("总伤害");

        // Result entries 8 and 18 hold the red and blue base; fill is current over max, so 1500 of
        // 3000 gives 0.5.
        var _redinfo = m_data.ResultInfo.RobotsInfo[8];
        var _blueinfo = m_data.ResultInfo.RobotsInfo[18];
        txt_redbaseHP.text = _redinfo.CurHP + "/" + _redinfo.MaxHP;
        txt_bluebaseHP.text = _blueinfo.CurHP + "/" + _blueinfo.MaxHP;
        spr_redbaseHP.fillAmount = (float)_redinfo.CurHP / (float)_redinfo.MaxHP;
        spr_bluebaseHP.fillAmount = (float)_blueinfo.CurHP / (float)_blueinfo.MaxHP;
    }

    void CreateRobotInfo()
    {
        //注意每次创建实体时UIGrid会做出变化关闭UIGrid的自动适应机制
        arr_red = new GameObject[6];
        arr_blue = new GameObject[6];
        // Red rows get ids 1 to 6 and blue rows 11 to 16; each id is set before that row's Start
        // reads result data with it.
        for (int i = 0; i < 6; ++i)
        {
            arr_red[i] = Instantiate(prefab_red, grid_red, false);
            arr_red[i].GetComponent<ValidateRobotInfo>().SetSlotBaseInfo(i + 1);

            arr_blue[i] = Instantiate(prefab_blue, grid_blue, false);
            arr_blue[i].GetComponent<ValidateRobotInfo>().SetSlotBaseInfo(i + 11);
        }
    }

}
