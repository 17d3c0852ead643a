/*
 * Polls SerialPortManager each frame. When its connection state changes, it lights the indicator
 * and shows the current port name, or clears both on disconnect.
 */
using UnityEngine;
using System.IO.Ports;

public class PortWidget : MonoBehaviour
{
    public UILabel textSerialPort;
    public UISprite imgSig;

    private SerialPortManager m_portMgr;

    /// <summary>
    /// Starts false, so nothing is redrawn until the port first reports connected; the widget's
    /// initial look must therefore be the disconnected one.
    /// </summary>
    private bool m_bOpen;

    void Start()
    {
        m_portMgr = SerialPortManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bOpen != m_portMgr.IsConnected)
        {
            m_bOpen = m_portMgr.IsConnected;

            if (m_bOpen)
            {
                imgSig.color = Color.white;

                textSerialPort.text = m_portMgr.CurPortName;
            }
            else
            {
                imgSig.color = Color.clear;

                textSerialPort.text = string.Empty;
            }

        }
    }


}
