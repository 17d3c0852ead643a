/*
 * Runs the fighting phase of the battle: construction marks the shared progress status as fighting
 * and puts the fighting prefab in front of the parent's other children, and OnDestroy removes it
 * again.
 */
using UnityEngine;

public class BattleFightingState : ProgressBaseState
{
    private GameObject m_fightObj;
    public BattleFightingState(BattleState parent) : base(parent)
    {
        m_data.GameProgressStatus = GameStatus.GAME_STATUS_FIGHTING;
        m_fightObj = MonoBehaviour.Instantiate(m_parent.prefabFighting, m_parent.transform, false);
        m_fightObj.transform.SetAsLastSibling();
    }

    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(m_fightObj);
        // Any death sequence still pending on the battle panel is released and cleared, so its
        // warning or death panel cannot outlive the fighting phase.
        if (m_parent.battlePanel.destroySeq != null)
        {
            m_parent.battlePanel.destroySeq.Release();
            m_parent.battlePanel.destroySeq = null;
        }
    }
}
