// Stand-in of the RockVR video-capture add-on: the singleton and a capture status that follows
// StartCapture and StopCapture. Nothing is recorded. (RockVR.Common.PlatformType is the program's own.)
using UnityEngine;

namespace RockVR.Common
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_instance;

        /// <summary>The scene's component of that type; made on an object of its own when there is none.</summary>
        public static T instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = Object.FindObjectOfType<T>();
                }
                if (s_instance == null)
                {
                    s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_instance;
            }
        }
    }
}

namespace RockVR.Video
{
    public class VideoCaptureCtrlBase : RockVR.Common.Singleton<VideoCaptureCtrlBase>
    {
        public enum StatusType
        {
            NOT_START,
            STARTED,
            PAUSED,
            STOPPED,
            FINISH,
        }

        public StatusType status { get; protected set; } = StatusType.NOT_START;

        public virtual void StartCapture()
        {
            status = StatusType.STARTED;
        }

        public virtual void StopCapture()
        {
            if (status == StatusType.STARTED || status == StatusType.PAUSED)
            {
                status = StatusType.STOPPED;
            }
        }

        public virtual void ToggleCapture()
        {
            status = status == StatusType.STARTED ? StatusType.PAUSED : StatusType.STARTED;
        }
    }
}
