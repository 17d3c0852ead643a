/*
 * Plays the end-of-match presentation. The constructor loads the effect prefabs and builds a
 * DOTween sequence that spawns a victory, defeat, tie or shutdown effect, waits 3.5 seconds, then
 * swaps it for the result panel. Under DOTween's default autoplay setting, the sequence starts as
 * soon as it is built. m_curObj holds whichever object is currently on screen under the main
 * canvas, and Release stops the sequence and destroys that object.
 */
using UnityEngine;
using DG.Tweening;

public class ResultSequence
{
    private ClientDataManager m_data;
    private Transform m_parent;

    const string shutdownPath = "Prefabs/UI/ResultPrefab/TieEffect";

    const string victoryPath = "Prefabs/UI/ValidatePanel/VictoryEffect";

    const string failedPath = "Prefabs/UI/ValidatePanel/DefeatedEffect";

    const string tiePath = "Prefabs/UI/ValidatePanel/TieEffect";

    const string resultPanelPath = "Prefabs/UI/ValidatePanel/ValidatePanel";

    GameObject prefabVictory;
    GameObject prefabFailed;
    GameObject prefabTie;
    GameObject prefabShutdown;
    GameObject prefabResultPanel;

    Sequence m_seq;
    GameObject m_curObj = null;

    public ResultSequence()
    {
        m_data = ClientDataManager.Instance;
        m_parent = UIManager.Instance.mainCanvas.transform;

        prefabShutdown = Resources.Load(shutdownPath) as GameObject;

        prefabVictory = Resources.Load(victoryPath) as GameObject;
        prefabFailed = Resources.Load(failedPath) as GameObject;
        prefabTie = Resources.Load(tiePath) as GameObject;
        prefabResultPanel = Resources.Load(resultPanelPath) as GameObject;

        m_seq = DOTween.Sequence();
        m_seq.AppendCallback(OnPlayResultImage);
        m_seq.AppendInterval(3.5f);
        m_seq.AppendCallback(OnShowResultPanel);
    }

    public void Release()
    {
        if (m_seq != null && m_seq.IsPlaying())
        {
            // Only a sequence that is still playing is rewound and killed, but the current effect
            // or panel is destroyed either way.
            m_seq.Goto(0);
            m_seq.Kill();
            m_seq = null;
        }
        if (m_curObj != null)
        {
            GameObject.Destroy(m_curObj);
        }
    }

   
    void OnPlayResultImage()
    {
        // A draw shows the shutdown effect when GameOverReason is 8 and the tie effect otherwise.
        // Any other outcome compares the winning team with the client's own team.
        if (m_data.WinTeamID == (byte)GameWinner.GAME_WINNER_DRAW)
        {
            if (m_data.GameOverReason == 8)
            {
                m_curObj = GameObject.Instantiate(prefabShutdown, m_parent, false);
            }
            else
            {
                m_curObj = GameObject.Instantiate(prefabTie, m_parent, false);
            }
        }
        else if (m_data.WinTeamID == m_data.ClientTeamID)
        {
            m_curObj = GameObject.Instantiate(prefabVictory, m_parent, false);
        }
        else
        {
            m_curObj = GameObject.Instantiate(prefabFailed, m_parent, false);
        }
    }

    void OnShowResultPanel()
    {
        // The effect is destroyed before the panel takes its place in m_curObj, so Release only
        // ever has one object to clean up.
        if (m_curObj != null)
        {
            GameObject.Destroy(m_curObj);
            m_curObj = null;
        }
        m_curObj = GameObject.Instantiate(prefabResultPanel, m_parent, false);
    }
}
