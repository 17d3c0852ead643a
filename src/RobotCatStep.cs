/*
 * Swings BottomTank back and forth about its local y axis in four phases, each lasting T. With
 * MinDeltRotation at 0, phase 1 turns by -MaxDeltRotation, phases 2 and 3 each turn by
 * +MaxDeltRotation, and phase 4 turns by -MaxDeltRotation, so a full cycle ends where it began.
 * Within a phase, RunCatStep eases the angle a little each frame; at each boundary,
 * BalanceRotation adds whatever the frames fell short of before SetState advances the phase.
 * UpdateData then writes the resulting rotation to RobotSync's net data on the local player, or,
 * on remote copies, copies it from there and overrides the local swing.
 */
using UnityEngine;

public class RobotCatStep : MonoBehaviour {

    /// <summary>
    /// Bottom tank to rotate
    /// </summary>
    /// 
    public GameObject BottomTank;

    public float T = 0.3f; // Rotation time and rest time

    public float MaxDeltRotation = 45.0f; // Degiees

    public float MinDeltRotation = 0.0f;

    /// <summary>
    /// Current state
    /// </summary>
    ///
    private float time;

    /// <summary>
    /// Phases 1 to 4 drive the swing; phase 0 stops it, because RunCatStep and BalanceRotation
    /// ignore it.
    /// </summary>
    private int curStae = 1;

    private float curDeltRotation;

    private float preDeltRoation;

    /// <summary>
    /// Cache all the rotation,
    /// to maintain location.
    /// </summary>
    private float cacheRotation;


    private RobotSync m_robotSync;
    // Use this for initialization
    void Start () {
        m_robotSync = this.gameObject.GetComponent<RobotSync>();
	}

    public bool bOpen = true;
   
    // Update is called once per frame
    void Update () {
        time += Time.deltaTime;

        // Balancing and the phase change happen before RunCatStep, so the frame that crosses a
        // boundary already animates the new phase, with time holding the leftover.
        if (time >= T)
        {
            time -= T;
            BalanceRotation();
            SetState();
        }

        RunCatStep();

        UpdateData();
	}

    private void UpdateData()
    {
        if(m_robotSync.networkId.bLocalPlayer)
        {
            m_robotSync.robotNetData.brx = BottomTank.transform.rotation.x;
            m_robotSync.robotNetData.bry = BottomTank.transform.rotation.y;
            m_robotSync.robotNetData.brz = BottomTank.transform.rotation.z;
            m_robotSync.robotNetData.brw = BottomTank.transform.rotation.w;
        }
        else
        {
            Quaternion quat = new Quaternion(m_robotSync.robotNetData.brx, m_robotSync.robotNetData.bry, m_robotSync.robotNetData.brz, m_robotSync.robotNetData.brw);
            BottomTank.transform.rotation = quat;
        }
       
    }

    private void Setter(float x,float y ,float z ,float w)
    {
        Quaternion q = new Quaternion(x, y, z, w);
        BottomTank.transform.rotation = q;
    }
    /// <summary>
    /// Update eulerAngles of the BottomTank.
    /// </summary>
    private void RunCatStep()
    {
        switch (curStae)
        {
            case 1:
                // Per-frame increment is curDeltRotation minus preDeltRoation. With T 0.3, Min 0 and
                // Max 45, curDeltRotation at time 0.15 is 22.5.
                curDeltRotation = Mathf.Lerp(MinDeltRotation, MaxDeltRotation, time / T);
                BottomTank.transform.Rotate(new Vector3(0, -(curDeltRotation - preDeltRoation), 0), Space.Self);
                break;
            case 2:
                curDeltRotation = Mathf.Lerp(MinDeltRotation, MaxDeltRotation, time / T);
                BottomTank.transform.Rotate(new Vector3(0, (curDeltRotation - preDeltRoation), 0), Space.Self);
                break;
            case 3:
                curDeltRotation = Mathf.Lerp(MinDeltRotation, MaxDeltRotation, time / T);
                BottomTank.transform.Rotate(new Vector3(0, (curDeltRotation - preDeltRoation), 0), Space.Self);
                break;
            case 4:
                curDeltRotation = Mathf.Lerp(MinDeltRotation, MaxDeltRotation, time / T);
                BottomTank.transform.Rotate(new Vector3(0, -(curDeltRotation - preDeltRoation), 0), Space.Self);
                break;
            default:
                return;
        }

        // cacheRotation sums the steps applied in this phase so that BalanceRotation can top up
        // the remainder.
        cacheRotation += curDeltRotation - preDeltRoation;
        preDeltRoation = curDeltRotation;
        

    }

    /// <summary>
    /// Player update central phase.
    /// </summary>
    private void SetState()
    {
        if(!bOpen)
        {
            // When bOpen is false, phases 2 and 4 drop to 0 and the swing halts, while phases 1
            // and 3 stay as they are. Setting bOpen again moves phase 0 on to 1.
            if(curStae == 2 || curStae == 4)
            {
                curStae = 0;
            }
            return;
        }

        curStae++;
        preDeltRoation = 0;
        if(curStae == 5)
        {
            curStae = 1;
        }
    }

    /// <summary>
    /// To quit cache.
    /// </summary>
    private void BalanceRotation()
    {
        // Tops the phase up to the full MaxDeltRotation. If the frames reached 42 of 45, a further
        // 3 is turned in the phase's direction, and then the cache is cleared for the next phase.
        float change = MaxDeltRotation - cacheRotation;

        switch (curStae)
        {
            case 1:
                BottomTank.transform.Rotate(new Vector3(0, -change, 0), Space.Self);
                break;
            case 2:
                BottomTank.transform.Rotate(new Vector3(0, change, 0), Space.Self);
                break;
            case 3:
                BottomTank.transform.Rotate(new Vector3(0, change, 0), Space.Self);
                break;
            case 4:
                BottomTank.transform.Rotate(new Vector3(0, -change, 0), Space.Self);
                break;
            default:
                return;
        }


        cacheRotation = 0;
    }

}
