/*
 * Samples mouse and keyboard state and posts it to the port loop as a SendRCInputStatusEvent about
 * 30 times a second. Update gates sending on the game status, GameManager's input flag and the
 * settings panel, and GetInputStatus packs each sample into an Input_Device_Status. Awake
 * publishes the component through the static Instance, which the sensitivity slider uses to set
 * MouseSensitive.
 */
using UnityEngine;
using UnityEngine.UI;


public class RobotInput : MonoBehaviour
{
    private float sendMoveTime = 0;
    private ClientDataManager m_data;
    /// <summary>
    /// Set in Awake, so Instance is null before this component wakes, and it refers to the last one
    /// awakened if several exist.
    /// </summary>
    private static RobotInput m_instance;
    [HideInInspector]
    public float MouseSensitive = 0.6f;

    public static RobotInput Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        m_instance = this;
    }

    void Start ()
	{
        m_data = ClientDataManager.Instance;
    }

    Input_Device_Status GetInputStatus()
    {
        Input_Device_Status _status = new Input_Device_Status();

        float _mouse_x = Input.GetAxis("Mouse X");
        float _mouse_y = Input.GetAxis("Mouse Y");
        // Axis readings within ±0.001 count as no movement and send 0.
        if (-0.001f < _mouse_x && _mouse_x < 0.001f)
        {
            _status.mouse_x = 0;
        }
        else
        {
            // The axis is scaled by 60 and the sensitivity, then truncated toward zero into a
            // short. With the default 0.6, an axis of 0.5 gives 0.5 × 36 = 18.
            _status.mouse_x = (short)(_mouse_x * 60*MouseSensitive);
        }
        if (-0.001f < _mouse_y && _mouse_y < 0.001f)
        {
            _status.mouse_y = 0;
        }
        else
        {
            // Y is sent with the opposite sign, so upward motion, which Unity reports as positive,
            // goes out negative.
            _status.mouse_y = (short)(_mouse_y * (-60 * MouseSensitive));
        }

        // Buttons report held state rather than presses, set to 1 on every sample taken while they
        // are down.
        if (Input.GetKey(KeyCode.Mouse0))
        {
            _status.left_button_down = 1;
        }
        if (Input.GetKey(KeyCode.Mouse1))
        {
            _status.right_button_down = 1;
        }

        // Each key sets its own bit: W, S, A and D use bits 0 to 3, Shift and Ctrl use 4 and 5,
        // and Q, E, R, F, G, Z, X, C, V and B use bits 6 to 15. For example, W plus Shift gives 1
        // | 16 = 17.
        ushort keyboard_value = 0;
        if (Input.GetKey(KeyCode.W))
        {
            keyboard_value = (ushort)(keyboard_value | 1);
        }
        if (Input.GetKey(KeyCode.S))
        {
            keyboard_value = (ushort)(keyboard_value | 2);
        }
        if (Input.GetKey(KeyCode.A))
        {
            keyboard_value = (ushort)(keyboard_value | 4);
        }
        if (Input.GetKey(KeyCode.D))
        {
            keyboard_value = (ushort)(keyboard_value | 8);
        }
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            keyboard_value = (ushort)(keyboard_value | 16);
        }
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            keyboard_value = (ushort)(keyboard_value | 32);
        }

        if (Input.GetKey(KeyCode.Q))
        {
            keyboard_value = (ushort)(keyboard_value | 64);
        }
        if (Input.GetKey(KeyCode.E))
        {
            keyboard_value = (ushort)(keyboard_value | 128);
        }
        if (Input.GetKey(KeyCode.R))
        {
            keyboard_value = (ushort)(keyboard_value | 256);
        }
        if (Input.GetKey(KeyCode.F))
        {
            keyboard_value = (ushort)(keyboard_value | 512);
        }
        if (Input.GetKey(KeyCode.G))
        {
            keyboard_value = (ushort)(keyboard_value | 1024);
        }
        if (Input.GetKey(KeyCode.Z))
        {
            keyboard_value = (ushort)(keyboard_value | 2048);
        }
        if (Input.GetKey(KeyCode.X))
        {
            keyboard_value = (ushort)(keyboard_value | 4096);
        }
        if (Input.GetKey(KeyCode.C))
        {
            keyboard_value = (ushort)(keyboard_value | 8192);
        }
        if (Input.GetKey(KeyCode.V))
        {
            keyboard_value = (ushort)(keyboard_value | 16384);
        }
        if (Input.GetKey(KeyCode.B))
        {
            keyboard_value = (ushort)(keyboard_value | 32768);
        }
        _status.keyboard_value = keyboard_value;

        return _status;
    }

    void Update ()
    {

        // These early returns also stop time from accumulating, so sending resumes without a burst
        // of catch-up frames.
        if (m_data.GameProgressStatus == GameStatus.GAME_STATUS_FROZEN)
        {
            return;
        }

        if (GameManager.Instance.bReadUserInput == false)
        {
            return;
        }

        // Time accumulates only past the early returns and while the settings panel is closed.
        // Subtracting 0.033 instead of resetting keeps the average rate near 30 per second. At most
        // one send happens per frame.
        if (ClientDataManager.Instance.IsSettingPanelOpening == false)
        {
            sendMoveTime += Time.deltaTime;
        }

        if (ClientDataManager.Instance.IsSettingPanelOpening == false && sendMoveTime > 0.033f)
        {
            sendMoveTime -= 0.033f;
            Input_Device_Status _status = GetInputStatus();
            
            // The sample is taken here on the main thread and handed to the port loop as an event.
            ThreadPool.PortLoop.PostEvent(new SendRCInputStatusEvent(_status));
        }



    }
}
