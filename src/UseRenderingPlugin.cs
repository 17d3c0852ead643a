/*
 * Receives video data over UDP and hands it to a native video plugin that renders into a Unity
 * texture shown on a UI element. Start prepares two grey 1280×720 textures, gives the native
 * pointer of one to the plugin, binds UDP port 8080, initializes the video module and starts a
 * receive thread. That thread pushes each non-empty datagram to the plugin and, under a lock,
 * resets an offline timer it shares with Update. Update advances the timer; while data arrived
 * within the last 3 seconds it shows the live texture and triggers the plugin's render event,
 * otherwise it shows the static offline texture. OnDestroy closes the socket, joins the thread,
 * frees both textures and uninitializes the module.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;

using DG.Tweening;
using UnityEngine;
using Google.Protobuf;

public class UseRenderingPlugin : MonoBehaviour
{
	public UITexture img;

    /// <summary>
    /// Set to null in OnDestroy; the receive thread treats null as its signal to leave the loop.
    /// </summary>
    UdpClient m_udpClient;

    Thread udpThread;

    OnDataReceived mycallback;

    [UnmanagedFunctionPointer (CallingConvention.Winapi ) ]
    public delegate void OnDataReceived(System.IntPtr pData, int width, int height); 

    [DllImport("BRIRERELVideoParser")]  
    private static extern void SetTimeFromUnity(float t);  
    [DllImport("BRIRERELVideoParser")]  
    private static extern void SetTextureFromUnity(System.IntPtr texture);  
    [DllImport("BRIRERELVideoParser")]  
    private static extern void SetUnityStreamingAssetsPath([MarshalAs(UnmanagedType.LPStr)] string path);
    [DllImport("BRIRERELVideoParser")]  
    private static extern System.IntPtr GetRenderEventFunc();  

    [DllImport("BRIRERELVideoParser")]  
	public static extern int Add(int a, int b);
    [DllImport("BRIRERELVideoParser")]  
	public static extern void InitializeVideoModule();
    [DllImport("BRIRERELVideoParser")]  
	public static extern void UnInitializeVideoModule();
    [DllImport("BRIRERELVideoParser")]  
    public static extern void PushVideoData(int product_id, int index, byte[] data, int size);
    [DllImport("BRIRERELVideoParser")]  
    public static extern void SetVideoDataCallBack(OnDataReceived callback);

    private bool hasPIC;

    Texture2D tex;

    void Start()
    {
        m_lockOfflineTime = new object();
        // Both textures start as the same opaque mid-grey; offlineTex, shown after 3 s without
        // data, stays untouched by the plugin.
        Color color = new Color32(125, 125, 125, 255);
        // Both textures are RGBA32 with no mipmaps; only tex's native pointer goes to the plugin.
        tex = new Texture2D(1280, 720, TextureFormat.RGBA32, false);  
        offlineTex = new Texture2D(1280, 720, TextureFormat.RGBA32, false);  
        for (int i = 0; i < tex.width; ++i)  
        {  
            for (int j = 0; j < tex.height; ++j)  
            {  
                tex.SetPixel(i, j, color); 
                offlineTex.SetPixel(i, j, color); 
            }  
        }  

        tex.filterMode = FilterMode.Point;  
        tex.Apply();

        offlineTex.filterMode = FilterMode.Point;  
        offlineTex.Apply();
        CreateTextureAndPassToPlugin();
        // The constructor binds local UDP port 8080; if that port is already taken it throws, and
        // the video module and thread are then never started.
        m_udpClient = new UdpClient(8080);  
        InitializeVideoModule();
        SetVideoDataCallBack(mycallback);
        udpThread = new Thread(new ThreadStart(RcvUdpThread));  
        udpThread.Start(); 
    }
    
    void CreateTextureAndPassToPlugin()  
    {  
        img.mainTexture = tex;  
        SetTextureFromUnity(tex.GetNativeTexturePtr());   
    }
    private object m_lockOfflineTime;
    private void RcvUdpThread()  
    {  
        while (true)  
        {  
            try  
            {  
                if (m_udpClient == null) break;  
                // Polling for a queued datagram (an empty one too) with a 1 ms sleep avoids blocking
                // inside Receive, so a closed client is noticed on the next pass.
                if (!m_udpClient.Client.Poll(0, SelectMode.SelectRead))  
               {  
                    Thread.Sleep(1);  
                    continue;  
               }  
               IPEndPoint remotePoint = null; 
               var data = m_udpClient.Receive(ref remotePoint);   //利用ref指出接收是谁发送的。  
               if (data.Length == 0)  
               {  
                    Thread.Sleep(1);  
                    continue;  
                }
                
                // This lock pairs with the one in Update, which adds frame time to the same
                // counter; resetting it to 0 marks the stream as live.
                lock(m_lockOfflineTime) {
                    offlineTime = 0f;
                }
                // Each datagram is passed whole, with product and index both 0.
                PushVideoData(0, 0, data, data.Length);
            }
            catch(System.Exception)
            {
            }
        }  
    }

    private float offlineTime;
    private Texture2D offlineTex;

    void OnDestroy()
    {
        if (m_udpClient != null)  
        {  
            // Closing the socket makes a pending Receive throw; the receive thread then sees null
            // and exits, and is waited for so that no push is in the decoder when it is
            // uninitialized below.
            m_udpClient.Close();  
            m_udpClient = null;  
            udpThread?.Join();
        }  
        Destroy(tex);
        Destroy(offlineTex);
        tex = null;
        UnInitializeVideoModule();
    }
    // Update is called once per frame
    void Update()
    {
        lock(m_lockOfflineTime) {
            offlineTime += Time.deltaTime;
        }
        // After 3 seconds without a datagram the grey offline texture is shown, about 180 frames
        // at 60 fps, and no plugin event is issued.
        if(offlineTime > 3f) {
            img.mainTexture = offlineTex;
        }
        else {
            img.mainTexture = tex;
            // Issues event ID 1 through the plugin's render callback, which Unity runs on its
            // render thread, on every live frame.
            GL.IssuePluginEvent(GetRenderEventFunc(), 1);
        }
    }
}
