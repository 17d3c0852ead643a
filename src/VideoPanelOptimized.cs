/*
 * Shows frames from a native capture plugin in a 1920×1080 texture on a UI element. Start fills
 * the texture with transparent white and passes its native pointer to the plugin. Update issues
 * the plugin's render event every frame, and OnDestroy stops capture before unloading the plugin.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using UnityEngine;
using Google.Protobuf;

public class VideoPanelOptimized : MonoBehaviour
{
	public UITexture img;
    private Texture2D tex;
    [DllImport("VideoCapture")]  
    private static extern void SetTextureFromUnity(System.IntPtr texture);  
    [DllImport("VideoCapture")]  
    private static extern IntPtr GetRenderEventFunc();  
    [DllImport("VideoCapture")]  
    public static extern void StopCapture();
    [DllImport("VideoCapture")]  
    public static extern void UnityPluginUnload();

    // Use this for initialization  
    void Start()  
    {  
        // Alpha 0 keeps the texture fully transparent until the plugin writes into it.
        Color color = new Color32(255, 255, 255, 0);
        tex = new Texture2D(1920, 1080, TextureFormat.RGBA32, false);  
        for (int i = 0; i < tex.width; ++i)  
        {  
            for (int j = 0; j < tex.height; ++j)  
            {  
                tex.SetPixel(i, j, color);  
            }  
        }  
        CreateTextureAndPassToPlugin();  
    }

    void CreateTextureAndPassToPlugin()  
    {  
        tex.filterMode = FilterMode.Point;  
        tex.Apply();
        img.mainTexture = tex;

        SetTextureFromUnity(tex.GetNativeTexturePtr());
    }

    void OnDestroy()
    {
        tex = null;
        StopCapture();
        UnityPluginUnload();
    }

    // Update is called once per frame  
    void Update()  
    {   
        // Event ID 1 is issued every frame, with no check that a new frame has arrived.
        GL.IssuePluginEvent(GetRenderEventFunc(), 1);  
    }  
}
