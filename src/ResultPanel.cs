/*
 * Fills the end-of-match screen. Start localizes the round names and fixed labels. SetResultData
 * then writes the round, winner, reason text and scores, creates seven robot items for each team
 * with HP animations, sets the two base animations, and shows each team's HP total and hits. Robot
 * records are indexed directly by robot ID.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour
{
    /// <summary>
    /// Round names by index, so gameOrder 1 maps to index 0; they are replaced with localized text
    /// in Start.
    /// </summary>
    private string[] OrderName = new string[] { "第一局", "第二局", "第三局", "第四局", "第五局" };
    private string[] WinReason = new string[] { "错误原因", "主裁判手动判定胜负", "基地被摧毁", "时间到，按总剩余血量判定", "队员全部阵亡", "时间到，按基地血量判定",
                                                    "时间到，按队员存活率判定", "基地掉线时间过长", "占领5个机关立柱获胜"};
    public Transform transGridRed;
    public Transform transGridBlue;
    public GameObject prefabRedItem;
    public GameObject prefabBlueItem;

    private GameObject[] redItemList;
    private GameObject[] blueItemList;

    public Text textGameOrder;
    public Text textWinerName;
    public Text textWinerDescription;
    public Text textRedScore;
    public Text textBlueScore;
    //战局界面红色基地的动画与文本
    public ResultAddingBlood redBaseAni;
    public Text textRedAllHP;

    //战局界面红色队伍其他信息文本
    public Text textRedSchoolName;
    public Text textRedTeamName;
    public Image imgRedTeamLogo;
    public Text textRedHits;

    //战局界面蓝色基地的动画与文本
    public ResultAddingBlood blueBaseAni;
    public Text textBlueAllHP;
   //战局界面蓝色队伍其他信息文本
    public Text textBlueSchoolName;
    public Text textBlueTeamName;
    public Image imgBlueTeamLogo;
    public Text textBlueHits;

    //战局标题下方标题文本
    [TranslateText]
    public Text redbase;
    [TranslateText]
    public Text bluebase;
    [TranslateText]
    public Text totalredHP;
    [TranslateText]
    public Text totalblueHP;

    public Transform[] logoTransArr;
    public Sprite spRedLogo;
    public Sprite spBlueLogo;

    public Sprite spRedHero;
    public Sprite spRedSapper;
    public Sprite spRedInfantry;

    public Sprite spBlueHero;
    public Sprite spBlueSapper;
    public Sprite spBlueInfantry;



    ResultDataInfo m_resultData;

    void Start()
    {
        for (int i = 0; i < OrderName.Length; ++i)
        {
            OrderName[i] = LanguageManager.GetString(OrderName[i]);
        }
        for (int i = 0; i < WinReason.Length; ++i)
        {
            WinReason[i] = LanguageManager.GetString(WinReason[i]);
        }
        redbase.text = LanguageManager.GetString("红基地");
        bluebase.text = LanguageManager.GetString("蓝基地");
        totalredHP.text = LanguageManager.GetString("总血量剩余");
        totalblueHP.text = LanguageManager.GetString("总血量剩余");
    }

    public void SetResultData(ResultDataInfo resultData)
    {
        m_resultData = resultData;

        // gameOrder must lie from 1 to 5 to land inside OrderName.
        textGameOrder.text = OrderName[resultData.gameOrder-1];
        // Draw, red and blue winner values get their own text; any other value shows the localized
        // "失败".
        textWinerName.text = resultData.winner == (byte)GameWinner.GAME_WINNER_DRAW ? LanguageManager.GetString("平局") :
            resultData.winner == (byte)GameWinner.GAME_WINNER_RED ? LanguageManager.GetString("红方获胜") : resultData.winner == (byte)GameWinner.GAME_WINNER_BLUE ? LanguageManager.GetString("蓝方获胜") : LanguageManager.GetString("失败");

        // The reason arrives as UTF-8 bytes, and everything from the first NUL on is dropped as
        // padding.
        string result = Encoding.UTF8.GetString(resultData.gameOverReason);
        int pos = result.IndexOf('\0');
        if (pos >= 0)
        {
            result = result.Substring(0, pos);
        }
        
        textWinerDescription.text = result;        
        textRedScore.text = string.Empty+resultData.ScoreRed;
        textBlueScore.text = string.Empty+resultData.ScoreBlue;
        //文本的内容设置完毕-------------------------------------
        redItemList = new GameObject[7];
        blueItemList = new GameObject[7];
        //机器人信息=============
        for (int i = 0; i < 7; ++i)
        {
            redItemList[i] = GameObject.Instantiate(prefabRedItem, transGridRed, false);
            ResultRobotInfo ri = redItemList[i].GetComponent<ResultRobotInfo>();
            ResultAddingBlood arbi = redItemList[i].GetComponent<ResultAddingBlood>();
            // Red robots use IDs 1 to 7, so RobotsInfo must have entries up to those indexes.
            ri.RobotID = (byte)(i + 1);
            ri.robotType = (byte)resultData.RobotsInfo[ri.RobotID].RobotType;
            arbi.SetTarget(resultData.RobotsInfo[ri.RobotID].CurHP, resultData.RobotsInfo[ri.RobotID].MaxHP);
        }

        for (int i = 0; i < 7; ++i)
        {
            blueItemList[i] = GameObject.Instantiate(prefabBlueItem, transGridBlue, false);
            ResultRobotInfo ri = blueItemList[i].GetComponent<ResultRobotInfo>();
            ResultAddingBlood arbi = blueItemList[i].GetComponent<ResultAddingBlood>();
            // Blue robots use IDs 11 to 17, so RobotsInfo needs at least 18 entries.
            ri.RobotID = (byte)(i + 11);
            ri.robotType = (byte)resultData.RobotsInfo[ri.RobotID].RobotType;
            arbi.SetTarget(resultData.RobotsInfo[ri.RobotID].CurHP, resultData.RobotsInfo[ri.RobotID].MaxHP);
        }

        // Base HP is animated separately from the robot items, using the base entries in
        // RobotsInfo.
        redBaseAni.SetTarget(resultData.RobotsInfo[(byte)RobotID.ID_RED_BASE].CurHP, resultData.RobotsInfo[(byte)RobotID.ID_RED_BASE].MaxHP);
        blueBaseAni.SetTarget(resultData.RobotsInfo[(byte)RobotID.ID_BLUE_BASE].CurHP, resultData.RobotsInfo[(byte)RobotID.ID_BLUE_BASE].MaxHP);

        int redSum = 0;
        int blueSum = 0;

        // The total covers every entry from the team's hero ID to its base ID inclusive, base
        // included.
        for (int i = (byte)RobotID.ID_RED_HERO; i <= (byte)RobotID.ID_RED_BASE; ++i)
        {
            redSum += resultData.RobotsInfo[i].CurHP;
        }
        for (int i = (byte)RobotID.ID_BLUE_HERO; i <= (byte)RobotID.ID_BLUE_BASE; ++i)
        {
            blueSum += resultData.RobotsInfo[i].CurHP;
        }
        textRedAllHP.text = string.Empty + redSum;
        textBlueAllHP.text = string.Empty + blueSum;

        //伤害值
        textRedHits.text = LanguageManager.GetString("红方伤害值：") + resultData.redHits;
        textBlueHits.text = LanguageManager.GetString("蓝方伤害值：") + resultData.blueHits;
    }
}
