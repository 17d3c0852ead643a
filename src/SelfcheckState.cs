/*
 * Enters the self-check phase: sets the status to check, shows the self-check prefab on top, and
 * adds the battle panel's CheckMouse object; OnDestroy removes both objects.
 */
using UnityEngine;

public class SelfcheckState : ProgressBaseState
{
    private GameObject m_selfObj;
    private GameObject m_checkMouse;
    public SelfcheckState(BattleState parent) : base(parent)
    {
        m_data.GameProgressStatus = GameStatus.GAME_STATUS_CHECK;
        m_selfObj = MonoBehaviour.Instantiate(m_parent.prefabSelfchecking, m_parent.transform, false);
        m_selfObj.transform.SetAsLastSibling();
        // Only the self-check object is moved to last sibling; CheckMouse keeps its place.
        m_checkMouse = MonoBehaviour.Instantiate(m_parent.battlePanel.CheckMouse, m_parent.transform, false);
    }

    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(m_selfObj);
        MonoBehaviour.Destroy(m_checkMouse);
    }
}
