/*
 * Runs the battle HUD as a state machine keyed by game status. Awake publishes this component as
 * the shared Instance and fills the table that maps status codes to state types. Start takes the
 * BattlePanel on the same object and enters FreeState. Each frame, Update forwards to the current
 * state. SetState ends the current state through its OnDestroy before it builds the next one.
 * Status codes not in the table fall back to FreeState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleState : MonoBehaviour
{
    static public BattleState Instance { get { return m_instance; } }
    static BattleState m_instance;

    private void Awake()
    {
        m_instance = this;
        // Dictionary.Add throws on a duplicate key, so InitTypes must run only once per component;
        // Awake is its only caller.
        InitTypes();
    }

    // Use this for initialization
    void Start()
    {
        battlePanel = GetComponent<BattlePanel>();
        SetState(typeof(FreeState));
    }

    // Update is called once per frame
    void Update()
    {
        if (m_curState != null)
        {
            m_curState.Update();
        }
    }

    // 初始化稍息类型
    void InitTypes()
    {
        m_dic.Add(GameStatus.GAME_STATUS_FREE, typeof(FreeState));
        m_dic.Add(GameStatus.GAME_STATUS_PREPARING, typeof(PrepareState));
        m_dic.Add(GameStatus.GAME_STATUS_CHECK, typeof(SelfcheckState));
        m_dic.Add(GameStatus.GAME_STATUS_FROZEN, typeof(FreezeState));
        m_dic.Add(GameStatus.GAME_STATUS_FIGHTING, typeof(BattleFightingState));
        m_dic.Add(GameStatus.GAME_STATUS_VALIDATING, typeof(BattleValidateState));
    }

    public void SetState(Type _type)
    {
        if (m_curState != null)
        {
            m_curState.OnDestroy();
            m_curState = null;
        }

        // The type needs a constructor that takes this BattleState. If the created object is not a
        // ProgressBaseState, the cast yields null and Update does nothing until the next SetState.
        m_curState = Activator.CreateInstance(_type, new object[] { this }) as ProgressBaseState;
    }

    public void SetState(int progress)
    {
        Type t = GetBattleType(progress);
        SetState(t);
    }

    public Type GetBattleType(int stateid)
    {
        if (m_dic.ContainsKey(stateid))
        {
            return m_dic[stateid];
        }
        // An unknown id such as a status added later on the server returns FreeState.
        return typeof(FreeState);
    }

    public GameObject prefabVictory;
    public GameObject prefabFailed;
    public GameObject prefabTie;

    ProgressBaseState m_curState;
    Dictionary<int, Type> m_dic = new Dictionary<int, Type>();

    [HideInInspector] public BattlePanel battlePanel;

    public GameObject prefabReady;
    public GameObject prefabPreparing;
    public GameObject prefabSelfchecking;
    public GameObject prefabFreeze;
    public GameObject prefabFighting;
    public GameObject prefabResultPanel;
}
