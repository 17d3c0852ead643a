using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows short coloured messages as items instantiated under this object, keeping at most five by
/// destroying the oldest when a sixth arrives. The static Show overloads forward to the instance
/// stored in Start. A Show call before any widget has started, or with none in the scene, is
/// dropped.
/// </summary>
public class MessageWidget : MonoBehaviour
{
    /// <summary>
    /// Holds the last MessageWidget to run Start.
    /// </summary>
    private static MessageWidget self;

    public GameObject prefabMessageItem;
    public Color colorYellow;
    public Color colorRed;
    public Color colorGreen;
    public const int COLOR_YELLOW = 0;
    public const int COLOR_RED = 1;
    public const int COLOR_GREEN = 2;

    public UIGrid grid;
    /// <summary>
    /// Holds items oldest first, and its count drives the five-item cap.
    /// </summary>
    Queue<GameObject> m_que = new Queue<GameObject>();
    // Use this for initialization
    void Start()
    {
        self = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void Show(string msg, int color, bool hasBackground = true)
    {
        if(self != null)
        {
            self.AddMessage(msg, color, hasBackground);

        }
    }

    /// <summary>
    /// The enum's integer value is matched against COLOR_YELLOW, COLOR_RED and COLOR_GREEN in
    /// AddMessage.
    /// </summary>
    public static void Show(string msg, MessageColor color, bool isBG = true)
    {
        if (self != null)
        {
            self.AddMessage(msg,(int)color, isBG);
        }
    }

    public void AddMessage(string msg, int color, bool hasBackground)
    {
        // Null, empty or whitespace-only messages are ignored here; the two-argument overload has
        // no such check.
        if (string.IsNullOrWhiteSpace(msg))
        {
            return;
        }
        // For example, with five items shown, a sixth first dequeues and destroys the oldest.
        // Destroy takes effect at the end of the frame.
        if(m_que.Count >= 5)
        {
            GameObject obj = m_que.Dequeue();
            GameObject.Destroy(obj);
        }

        GameObject item = GameObject.Instantiate(prefabMessageItem, transform, false);
        m_que.Enqueue(item);

        UILabel txt = item.GetComponentInChildren<UILabel>();
        // The first UISprite under the item is treated as the background and disabled when
        // hasBackground is false.
        UISprite imgBg = item.GetComponentInChildren<UISprite>();
        if (!hasBackground)
        {
            imgBg.enabled = false;
        }
        // Other colour values keep the prefab's label colour.
        switch (color)
        {
            case COLOR_YELLOW:
                txt.color = colorYellow;
                break;
            case COLOR_RED:
                txt.color = colorRed;
                break;
            case COLOR_GREEN:
                txt.color = colorGreen;
                break;
        }
        txt.text = msg;
        grid.enabled = true;
        Debug.Log("消息框："+msg);
    }

    /// <summary>
    /// Like the three-argument version, but it leaves the background as the prefab has it and does
    /// not skip empty messages.
    /// </summary>
    public void AddMessage(string msg, int color)
    {
        if (m_que.Count >= 5)
        {
            GameObject obj = m_que.Dequeue();
            GameObject.Destroy(obj);
        }

        GameObject item = GameObject.Instantiate(prefabMessageItem, transform, false);
        m_que.Enqueue(item);

        UILabel txt = item.GetComponentInChildren<UILabel>();
        switch (color)
        {
            case COLOR_YELLOW:
                txt.color = colorYellow;
                break;
            case COLOR_RED:
                txt.color = colorRed;
                break;
            case COLOR_GREEN:
                txt.color = colorGreen;
                break;
        }
        txt.text = msg;
        grid.enabled = true;
        Debug.Log("消息框：" + msg);
    }
}
