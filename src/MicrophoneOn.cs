/*
 * Records from the first available microphone into a looping 100-second clip at 44100 Hz and plays
 * that clip at once through the attached AudioSource, so the input is heard back live; OnDestroy
 * ends the recording and stops playback.
 */
using UnityEngine;

public class MicrophoneOn : MonoBehaviour
{
    AudioSource audio; //在unity面板中，要添加一个audio source组件
    float timer;
    void Start()
    {
        audio = GetComponent<AudioSource>();
        if (Microphone.devices.Length > 0) //如果有可用的录音设备  
        {
            Microphone.End(null); //第一个参数为null，意味着用第一个可用设备录音(对于此程序，意味这麦克风)。如果是空字符串，则该函数无效  
            // The true flag makes recording wrap over the same clip, which matches audio.loop so
            // playback keeps cycling over one buffer.
            audio.clip = Microphone.Start(null, true, 100, 44100); //开始录音.  
            audio.loop = true;
            Debug.Log("start playing... position is " + Microphone.GetPosition(null));
            audio.Play(); //播放  
        }
        else
            Debug.Log("没有设备");
    }
    void Update()
    {
    }
    void OnDestroy()
    {
        //关闭程序时请关闭录音设备  
        if (Microphone.devices.Length > 0) //如果有可用的录音设备  
        {
            Microphone.End(null); //第一个参数为null，意味着用第一个可用设备录音(对于此程序，意味这麦克风)。如果是空字符串，则该函数无效  
            audio.Stop(); //停止播放  
        }
    }
}
