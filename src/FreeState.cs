/*
 * Enters the free phase: sets the shared status to free and shows the ready prefab on top of the
 * parent's children until OnDestroy removes it.
 */
using UnityEngine;

public class FreeState : ProgressBaseState
{
    private GameObject m_freeObj;
    public FreeState(BattleState parent) : base(parent)
    {
        m_data.GameProgressStatus = GameStatus.GAME_STATUS_FREE;
        m_freeObj = MonoBehaviour.Instantiate(parent.prefabReady, parent.transform, false);
        m_freeObj.transform.SetAsLastSibling();
    }

    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(m_freeObj);
    }
}
