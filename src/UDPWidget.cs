/*
 * A single button toggles UDP listening by posting start or stop events to the UI network loop,
 * and m_listen tracks the resulting state locally.
 */
using UnityEngine;
using UnityEngine.UI;

public class UDPWidget : MonoBehaviour
{
    public Button btnStartListen;
    public InputField inputMulticastAddr;
    public InputField inputListenPort;
    public Image imgSig;

    [HideInInspector]
    public bool m_listen = false;

    // Use this for initialization
    void Start()
    {
        m_listen = false;

        btnStartListen.onClick.AddListener(OnBtnClick_StartListen);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnBtnClick_StartListen()
    {
        // The indicator and label change as soon as the event is posted, without waiting for any
        // reply; green means listening.
        if (m_listen)
        {
            ThreadPool.UINetLoop.PostEvent(new StopClientUdpListenEvent());
            imgSig.color = Color.white;
            m_listen = !m_listen;
            btnStartListen.GetComponentInChildren<Text>().text = "StartListen";
        }
        else
        {
            ThreadPool.UINetLoop.PostEvent(new StartClientUdpListenEvent());
            imgSig.color = Color.green;
            m_listen = !m_listen;
            btnStartListen.GetComponentInChildren<Text>().text = "StopListen";
        }

    }
}
