/*
 * Enters the frozen phase: sets the status to frozen, shows the freeze prefab on top, and asks the
 * main loop to start video recording.
 */
using UnityEngine;

public class FreezeState : ProgressBaseState
{
    private GameObject m_freezeObj;
    public FreezeState(BattleState parent) : base(parent)
    {
        m_data.GameProgressStatus = GameStatus.GAME_STATUS_FROZEN;
        m_freezeObj = MonoBehaviour.Instantiate(m_parent.prefabFreeze, m_parent.transform, false);
        m_freezeObj.transform.SetAsLastSibling();
        // A status of 1 is above zero, so MainCanvas.OnVideoRecord calls StartRecord.
        var ev = new VideoCaptureEvent();
        ev.status = 1;
        ThreadPool.MainLoop.SendEvent(ev);
    }

    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(m_freezeObj);
    }
}
