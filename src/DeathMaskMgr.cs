/*
 * Keeps at most one tracked death overlay on parentLayer for the local robot. Each frame it picks
 * that overlay from the robot's connection state, survival state and death sub-state, all read
 * from ClientDataManager. Update runs a fixed series of checks. Each check compares against
 * m_curMaskState so an overlay is rebuilt only when the state changes, and each replacement
 * destroys the old overlay before SetMask instantiates the new one. When the robot is alive again,
 * ShowMask spawns a separate revive overlay that is not tracked. Losing the connection, or a
 * validating game-progress message, removes the tracked overlay.
 */
using UnityEngine;

public class DeathMaskMgr : MonoBehaviour
{
    #region NestClass
    /// <summary>
    /// Integer codes stored in m_curMaskState. They are static fields rather than const, so they
    /// are compared with == and cannot be used as switch labels.
    /// </summary>
    class MaskStatus
    {
        public static int NormalState = 0;
        public static int RebirthCooling = 1;
        public static int WaitRescue = 2;
        public static int Rescuing = 3;
        public static int Rebirthing = 4;
        public static int FoulOut = 5;
    }
    #endregion

    private ClientDataManager m_data;
    private INotifier notifier;
    /// <summary>
    /// The kind of overlay now shown. Each check returns early when the state already matches, so
    /// the same prefab is not instantiated again every frame.
    /// </summary>
    private int m_curMaskState;
    /// <summary>
    /// The only overlay this manager owns and destroys. Revive overlays spawned by ShowMask are
    /// never stored here.
    /// </summary>
    private GameObject m_curMaskObj;
    public Transform parentLayer;
    public GameObject prefabRescuingWidget;
    public GameObject prfabWaitRebirthMask;
    public GameObject prefabReviveMask;
    public GameObject prefabWaitRescueWidget;
    public GameObject prefabFoulOutWidget;
    public GameObject prefabCannotReviveDeathWidget;
    // Use this for initialization
    void Start()
    {
        // Registration made through this notifier is undone by notifier.Clear in OnDestroy.
        notifier = new Notifier(ThreadPool.MainLoop);
        m_data = ClientDataManager.Instance;

        m_curMaskState = MaskStatus.NormalState;
        notifier.AddEvent(ProtoDef.CurGameProgressAck, OnGameStatusChange);
    }

    void OnGameStatusChange(RecvProtoEvent ev)
    {
        // Only the validating status matters. The overlay is destroyed but m_curMaskState is left
        // as it is.
        if (((CurrentProgress)ev.proto).curProgress == GameStatus.GAME_STATUS_VALIDATING)
        {
            DestroyCurMask();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_data.rdata.robotStatus.connState)
        {
            // Later checks run in the same frame and can replace what an earlier one set.
            // CheckRebirth runs last, so a robot that is alive ends the frame in NormalState.
            CheckFoulOutState();
            CheckWaitRebirthCooling();
            CheckWaitRescue();
            CheckRescuing();
            CheckRebirth();
        }
        else
        {
            // The state comparison makes this reset happen once per disconnect rather than every
            // frame.
            if(m_curMaskState != MaskStatus.NormalState)
            {
                m_curMaskState = MaskStatus.NormalState;
                DestroyCurMask();
            }
        }
    }

    private void OnDestroy()
    {
        if (notifier != null)
        {
            notifier.Clear();
        }
    }

    void CheckFoulOutState()
    {
        if (!m_data.rdata.robotStatus.connState)
        {
            return;
        }
        // Besides this check, CheckWaitRescue and CheckRescuing also return early on FoulOut. Only
        // CheckRebirth leaves FoulOut, and only once the robot is alive.
        if(m_curMaskState == MaskStatus.FoulOut)
        {
            return;
        }
        if (m_data.rdata.robotStatus.survivalState)
        {
            return;
        }
        // IDs 6 and 16 get the foul-out overlay on any death. Other IDs get it only with the
        // NO_REPAIR sub-state and a positive curRebornCD.
        if (m_data.rdata.robotID == 6 || m_data.rdata.robotID == 16)
        {
            DestroyCurMask();
            m_curMaskState = MaskStatus.FoulOut;
            SetMask(prefabFoulOutWidget);
            // Moves the new overlay to the end of parentLayer's child list.
            m_curMaskObj.transform.SetAsLastSibling();
        }
        else if (m_data.rdata.robotStatus.deathSubState == RobotDeathSubState.ROBOT_SUB_DEATH_NO_REPAIR)
        {
            if (m_data.rdata.curRebornCD > 0)
            {
                DestroyCurMask();
                m_curMaskState = MaskStatus.FoulOut;
                SetMask(prefabFoulOutWidget);
                m_curMaskObj.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Shows the cannot-revive overlay, tracked under the RebirthCooling code, when the robot is
    /// dead in CAN_NOT_RELIVE or NO_REPAIR and curRebornCD is negative.
    /// </summary>
    void CheckCannotRevive()
    {
        if (m_curMaskState == MaskStatus.RebirthCooling)
        {
            return;
        }
        if (m_data.rdata.robotStatus.survivalState)
        {
            return;
        }
        if (m_data.rdata.robotStatus.deathSubState == RobotDeathSubState.ROBOT_SUB_DEATH_CAN_NOT_RELIVE || m_data.rdata.robotStatus.deathSubState == RobotDeathSubState.ROBOT_SUB_DEATH_NO_REPAIR)
        {
            if (m_data.rdata.curRebornCD < 0)
            {
                DestroyCurMask();
                m_curMaskState = MaskStatus.RebirthCooling;
                SetMask(prefabCannotReviveDeathWidget);
                m_curMaskObj.transform.SetAsLastSibling();
            }
        }
    }

    void CheckWaitRebirthCooling()
    {
        if (m_curMaskState == MaskStatus.RebirthCooling)
        {
            return;
        }
        if (m_data.rdata.robotStatus.survivalState)
        {
            return;
        }
    }

    /// <summary>
    /// WAIT_RELIVE shows the wait-rescue overlay unless it is already shown or the robot has fouled
    /// out.
    /// </summary>
    void CheckWaitRescue()
    {
        if (m_curMaskState == MaskStatus.WaitRescue || m_curMaskState == MaskStatus.FoulOut)
        {
            return;
        }
        if (m_data.rdata.robotStatus.survivalState)
        {
            return;
        }
        if (m_data.rdata.robotStatus.deathSubState == RobotDeathSubState.ROBOT_SUB_DEATH_WAIT_RELIVE)
        {
            DestroyCurMask();
            m_curMaskState = MaskStatus.WaitRescue;
            SetMask(prefabWaitRescueWidget);
            m_curMaskObj.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// RELIVING shows the rescuing overlay, with the same early returns as CheckWaitRescue.
    /// </summary>
    void CheckRescuing()
    {
        if (m_curMaskState == MaskStatus.Rescuing || m_curMaskState == MaskStatus.FoulOut)
        {
            return;
        }
        if (m_data.rdata.robotStatus.survivalState)
        {
            return;
        }
        if (m_data.rdata.robotStatus.deathSubState == RobotDeathSubState.ROBOT_SUB_DEATH_RELIVING)
        {
            DestroyCurMask();
            m_curMaskState = MaskStatus.Rescuing;
            SetMask(prefabRescuingWidget);
            m_curMaskObj.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Acts only on a move from a non-normal state back to alive. The revive overlay appears only
    /// when coming from Rebirthing, RebirthCooling, Rescuing or WaitRescue, so coming from FoulOut
    /// shows nothing.
    /// </summary>
    void CheckRebirth()
    {
        if(m_curMaskState!=MaskStatus.NormalState)
        {
                if (m_data.rdata.robotStatus.survivalState == true)
                {
                    DestroyCurMask();
                    if (m_curMaskState == MaskStatus.Rebirthing || m_curMaskState == MaskStatus.RebirthCooling
                        || m_curMaskState == MaskStatus.Rescuing || m_curMaskState == MaskStatus.WaitRescue)
                    {
                        ShowMask(prefabReviveMask);
                    }
                    // Reset only after the comparison above, which needs the old state.
                    m_curMaskState = MaskStatus.NormalState;
                return;
            }
        }
    }


    /// <summary>
    /// Repeated calls do nothing once the field is null. Clearing the field lets SetMask and later
    /// checks see that no overlay is present.
    /// </summary>
    void DestroyCurMask()
    {
        if (m_curMaskObj != null)
        {
            Destroy(m_curMaskObj);
            m_curMaskObj = null;
        }
    }
    void SetMask(GameObject maskobj)
    {
        if (m_curMaskObj != null)
        {
            DestroyCurMask();
        }
        // Parents the clone under parentLayer and makes it the tracked overlay.
        m_curMaskObj = GameObject.Instantiate(maskobj, parentLayer);
    }

    /// <summary>
    /// The instance is not stored, so DestroyCurMask and later state changes never remove it.
    /// </summary>
    void ShowMask(GameObject maskobj)
    {
        GameObject obj = GameObject.Instantiate(maskobj, parentLayer);
        obj.transform.SetAsLastSibling();
    }
}
