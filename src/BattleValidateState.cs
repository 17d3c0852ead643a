/*
 * Enters the validating phase: it resets the shared countdown to zero, marks the status as
 * validating, tells the main loop to stop recording, and clears all buffs; OnDestroy releases the
 * panel's pending result sequence.
 */
using UnityEngine;

public class BattleValidateState : ProgressBaseState
{
    private BattlePanel m_panel;

    public BattleValidateState(BattleState parent) : base(parent)
    {
        m_panel = m_parent.battlePanel;
        m_data.GameCountDownTime = 0;
        m_data.GameProgressStatus = GameStatus.GAME_STATUS_VALIDATING;
        // A status of 0 takes the stop branch of MainCanvas.OnVideoRecord.
        var ev = new VideoCaptureEvent();
        ev.status = 0;
        ThreadPool.MainLoop.SendEvent(ev);
        // 战局时Buff全部清除
        m_parent.battlePanel.buffWidget.ClearAll();
    }

    public override void OnDestroy()
    {
        if (m_panel.m_resultSeq != null)
        {
            m_panel.m_resultSeq.Release();
            m_panel.m_resultSeq = null;
        }
    }
}
