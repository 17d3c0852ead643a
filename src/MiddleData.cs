/*
 * Fills the end-of-match result panel from the result data held by ClientDataManager. Start
 * fetches the manager and sets the game-over reason and winner text; InitRound, when called, adds
 * up to seven round markers marked from the recorded per-round results.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class MiddleData : MonoBehaviour {

    [TranslateText]
    public UILabel txt_winnerLabel;
    public UILabel txt_baseLabel;
    public Sprite[] roundImgArr;
    public Transform roundArray;

    ClientDataManager m_data = null;

    public GameObject prefab_rounditem;

    // Use this for initialization
    void Start () {
        m_data = ClientDataManager.Instance;

        InitWinnerLabel();
        UpdateCircle();
    }

    void InitWinnerLabel()
    {
        byte winner = m_data.ResultInfo.winner;
        int reasonID = m_data.ResultInfo.gameOverReasonID;
        // IDs from 1 up to one less than the table size use the localized table entry; 0, negative
        // or too-large IDs fall back to the raw reason bytes decoded as UTF-8.
        if(reasonID >= 1 && reasonID < WinReasonStr.winReasonStrList.Count)
        {
            txt_baseLabel.text = LanguageManager.GetString(WinReasonStr.winReasonStrList[reasonID]);
        }
        else
        {
            string reason = System.Text.Encoding.UTF8.GetString(m_data.ResultInfo.gameOverReason);
            txt_baseLabel.text = reason;
        }

        // Team ID only picks which branch matches: for team 1 or 2 a red winner shows the red-wins
        // key and a blue winner the blue-wins key, while any other team ID or winner value ends in
        // the draw key.
        if (winner == (byte)GameWinner.GAME_WINNER_RED && m_data.ClientTeamID == 1)
        {
            txt_winnerLabel.text = LanguageManager.GetString("红方胜利");
        }
        else if (winner == (byte)GameWinner.GAME_WINNER_BLUE && m_data.ClientTeamID == 2)
        {
            txt_winnerLabel.text = LanguageManager.GetString("蓝方胜利");
        }
        else if (winner == (byte)GameWinner.GAME_WINNER_RED && m_data.ClientTeamID == 2)
        {
            txt_winnerLabel.text = LanguageManager.GetString("红方胜利");
        }
        else if (winner == (byte)GameWinner.GAME_WINNER_BLUE && m_data.ClientTeamID == 1)
        {
            txt_winnerLabel.text = LanguageManager.GetString("蓝方胜利");
        }
        else
        {
            txt_winnerLabel.text = LanguageManager.GetString("平局");
        }
    }

    void UpdateCircle()
    {

    }

    public void InitRound()
    {
        // Creates at most seven markers; roundImgArr needs an entry for each created index.
        for (int i = 0; i < m_data.result_total_round; i++)
        {
            if (i >= 7)
            {
                return;
            }
            GameObject roundItem;
            roundItem = Instantiate(prefab_rounditem, roundArray, false);
            // The sprite name comes from roundImgArr; the check below then sets an Image sprite
            // for record values 1 red, 2 blue and 3 tie.
            roundItem.GetComponent<UISprite>().spriteName = roundImgArr[i].name;
            if (i < 7)
            {
                Debug.Log(m_data.result_records[i]);
                if (m_data.result_records[i] == 1)//红胜利
                {
                    roundItem.GetComponent<Image>().sprite = SpritesManager.GetSprite_Static("Red_Logo");
                }
                else if (m_data.result_records[i] == 2)//蓝胜利
                {
                    roundItem.GetComponent<Image>().sprite = SpritesManager.GetSprite_Static("Blue_Logo");
                }
                else if (m_data.result_records[i] == 3)//平局
                {
                    roundItem.GetComponent<Image>().sprite = SpritesManager.GetSprite_Static("game_validate_tie");
                }
            }
        }
    }
}
