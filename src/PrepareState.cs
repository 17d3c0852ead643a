/*
 * Enters the preparing phase: sets the status to preparing, shows the preparing prefab on top, and
 * adds the battle panel's CheckMouse object; OnDestroy removes both.
 */
using UnityEngine;

public class PrepareState : ProgressBaseState
{
    private GameObject m_preObj;
    private GameObject m_checkMouse;
    public PrepareState(BattleState parent) : base(parent)
    {
        m_data.GameProgressStatus = GameStatus.GAME_STATUS_PREPARING;
        m_preObj = MonoBehaviour.Instantiate(m_parent.prefabPreparing, m_parent.transform, false);
        m_preObj.transform.SetAsLastSibling();
        // CheckMouse is not moved to last sibling, so it keeps its place among the children.
        m_checkMouse = MonoBehaviour.Instantiate(m_parent.battlePanel.CheckMouse, m_parent.transform, false);
    }
    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(m_preObj);
        MonoBehaviour.Destroy(m_checkMouse);
    }
}
