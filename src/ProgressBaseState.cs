/*
 * Base of the battle progress states: holds the parent BattleState and the ClientDataManager, with
 * Update and OnDestroy as overridable no-ops.
 */
using UnityEngine;

public class ProgressBaseState
{
    public BattleState m_parent;
    public ClientDataManager m_data;

    public ProgressBaseState(BattleState _parent)
    {
        m_parent = _parent;
        m_data = ClientDataManager.Instance;
    }
    public virtual void Update()
    {

    }
    public virtual void OnDestroy()
    {
    }
}
