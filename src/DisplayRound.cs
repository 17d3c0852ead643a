/*
 * Shows the live match's red and blue scores, the current round as an ordinal label, and a row of
 * per-round result markers. Each frame, Update compares its cached score, round, total and seven
 * record entries against the shared ClientDataManager and rewrites only the labels that differ; a
 * change in round or records rebuilds the marker row through ChangeRound. A CurGameProgressAck
 * message reporting the ready state resets the display through OnGameStatusChange and InitRound.
 * Start must run first, since it fetches the data manager that Update reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayRound : MonoBehaviour {

    private ClientDataManager m_data;
    public GameObject prefab_rounditem;
    public Transform roundArray;
    public UILabel redScoreText;
    public UILabel blueScoreText;
    public UILabel curRoundText;

    private int redScore = 0;
    private int blueScore = 0;

    private int currentRound;
    private int totalRound;

    /// <summary>
    /// Last seen per-round results, exactly seven entries, so Update reads indexes 0 to 6 of the
    /// manager's records array.
    /// </summary>
    private int[] record_data = new int[7];

    INotifier notifier = null;

    void Start () {
        notifier = new Notifier(ThreadPool.MainLoop);
        m_data = ClientDataManager.Instance;
        notifier.AddEvent(ProtoDef.CurGameProgressAck, this.OnGameStatusChange);
        InitRound();
    }

    void OnDestroy () {
        if (notifier != null)
            notifier.Clear();
    }
	
	// Update is called once per frame
	void Update () {

        // The grid is laid out every frame, before the ready-state early return, so markers stay
        // arranged even while nothing else changes.
        roundArray.GetComponent<UIGrid>().repositionNow = true;
        roundArray.GetComponent<UIGrid>().Reposition();
        roundArray.GetComponent<UIGrid>().enabled = true;
        // While the game is in the ready state, scores and rounds stay as OnGameStatusChange reset
        // them.
        if (m_data.GameProgressStatus == ProtoDef.GameProgress.GAME_READY)
            return;

        bool roundsChanged = false;
        if (redScore != m_data.ScoreRed)
        {
            redScore = m_data.ScoreRed;
            redScoreText.text = string.Format("{0}",redScore);
        }
        if (blueScore != m_data.ScoreBlue)
        {
            blueScore = m_data.ScoreBlue;
            blueScoreText.text = string.Format("{0}", blueScore);
        }
        if (currentRound != m_data.currentRound)
        {
            roundsChanged = true;
            currentRound = m_data.currentRound;
            // Ordinal suffix: 1 gives "1st", 2 "2nd", 3 "3rd", and any other value takes "th", so
            // 4 gives "4th".
            if (currentRound == 1)
                curRoundText.text = string.Format("{0}st", currentRound);
            else if (currentRound == 2)
                curRoundText.text = string.Format("{0}nd", currentRound);
            else if (currentRound == 3)
                curRoundText.text = string.Format("{0}rd", currentRound);
            else
                curRoundText.text = string.Format("{0}th", currentRound);
            roundsChanged = true;
        }
        if (totalRound != m_data.totalRound)
        {
            totalRound = m_data.totalRound;
        }
        // One differing entry is enough to rebuild, so the loop stops at the first mismatch.
        for (int i = 0; i < 7; i++)
        {
            if (record_data[i] != m_data.records[i])
            {
                roundsChanged = true;
                break;
            }
        }
        if (roundsChanged)
        {
            // The cache is copied before ChangeRound because ChangeRound reads record_data, not
            // the manager's array.
            for (int i = 0; i < 7; i++)
            {
                record_data[i] = m_data.records[i];
            }
            ChangeRound();
        }
    }

    private void OnGameStatusChange(RecvProtoEvent ev)
    {
        // Only the ready state triggers a reset; other progress values are ignored here.
        if (((CurrentProgress)ev.proto).curProgress == (byte)ProtoDef.GameProgress.GAME_READY)
        {
            InitRound();
            // With the cached round set to 1, Update sees no round change later if the manager
            // also reports round 1.
            currentRound = 1;
            curRoundText.text = string.Format("1st");
            redScore = 0;
            redScoreText.text = string.Format("0");
            blueScore = 0;
            blueScoreText.text = string.Format("0");
        }
    }

    public void InitRound()
    {
        // Fixes the placeholder row at three slots; Update later copies the manager's total but
        // rebuilds only when round or records change.
        totalRound = 3;
        List<Transform> list_remove = new List<Transform>();
        // Children are gathered into a list first and destroyed afterwards, rather than destroyed
        // while the transform is being iterated.
        foreach (Transform t in roundArray)
        {
            list_remove.Add(t);
        }
        for (int i = 0; i < list_remove.Count; i++)
        {
            Object.Destroy(list_remove[i].gameObject);
        }
        for (int i = 0; i < totalRound; i++)
        {
            GameObject roundItem;
            roundItem = Instantiate(prefab_rounditem, roundArray, false);
            // Only the first slot gets the win_empty2 sprite; the others keep the prefab's sprite.
            if (i == 0)
            {
                roundItem.GetComponent<UISprite>().spriteName = "win_empty2";
            }

        }
    }

    public void ChangeRound()
    {
        List<Transform> list_remove = new List<Transform>();
        foreach (Transform t in roundArray)
        {
            list_remove.Add(t);
        }
        for (int i = 0; i < list_remove.Count; i++)
        {
            Object.Destroy(list_remove[i].gameObject);
        }
        // One marker per round, capped at seven, so a total of 9 yields seven markers.
        for (int i = 0; i < m_data.totalRound; i++)
        {
            if (i >= 7)
            {
                return;
            }
            GameObject roundItem;
            roundItem = Instantiate(prefab_rounditem, roundArray, false);
            if (i < 7)
            {
                // Record value 1 is red, 2 blue, 3 tie; any other value keeps the prefab sprite.
                if (record_data[i] == 1)//红胜利
                {
                    roundItem.GetComponent<UISprite>().spriteName = "win_red";
                }
                else if (record_data[i] == 2)//蓝胜利
                {
                    roundItem.GetComponent<UISprite>().spriteName = "win_blue";
                }
                else if (record_data[i] == 3)
                {
                    roundItem.GetComponent<UISprite>().spriteName = "win_tie";
                }
            }

            // Applied after the record sprite, so with currentRound 2 the slot at index 1 shows
            // win_empty even if its record is set.
            if (i == m_data.currentRound - 1)
                roundItem.GetComponent<UISprite>().spriteName = "win_empty";
        }
        roundArray.GetComponent<UIGrid>().repositionNow = true;
        roundArray.GetComponent<UIGrid>().Reposition();
        roundArray.GetComponent<UIGrid>().enabled = true;
    }
}
