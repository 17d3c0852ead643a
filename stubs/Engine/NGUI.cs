// Stand-in of the NGUI widget library (global namespace): widgets hold their values, nothing is drawn.
// A click is EventDelegate.Execute(button.onClick) by the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.All)]
public sealed class DoNotObfuscateNGUIAttribute : Attribute
{
}

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback m_callback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public bool oneShot;

    public bool isValid
    {
        get { return m_callback != null; }
    }

    public bool Execute()
    {
        if (m_callback == null)
        {
            return false;
        }
        m_callback();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate d in list.ToArray())
        {
            if (d == null)
            {
                continue;
            }
            // As in the engine, a handler's exception is logged and the others still run.
            try
            {
                d.Execute();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (d.oneShot)
            {
                list.Remove(d);
            }
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}

public class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight,
    }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;
    public Pivot pivot = Pivot.Center;

    /// <summary>The colour's alpha.</summary>
    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>
    /// This stub has an empty body, so a widget's size and position stay as they were set. NGUI's
    /// MakePixelPerfect snaps them to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public Color effectColor = Color.black;

    /// <summary>An onChange handler of a popup list: shows the list's new value.</summary>
    public void SetCurrentSelection()
    {
        // This stub reads UIPopupList.current with no null check, so calling it outside a
        // notifying Set throws NullReferenceException. NGUI's version does nothing when current is
        // null.
        text = UIPopupList.current.value;
    }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData s in spriteList)
        {
            if (s.name == name)
            {
                return s;
            }
        }
        return null;
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple, Sliced, Tiled, Filled, Advanced,
    }

    float m_fillAmount = 1f;

    public Type type;
    public bool invert;

    /// <summary>Clamped to 0..1.</summary>
    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    public int depth;
    public bool useSortingOrder;
    public int sortingOrder;
}

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal, Hover, Pressed, Disabled,
    }

    public State state = State.Normal;
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get { return enabled && state != State.Disabled; }
        set { state = value ? State.Normal : State.Disabled; }
    }
}

public class UIProgressBar : MonoBehaviour
{
    float m_value = 1f;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Clamped to 0..1; a change runs onChange.</summary>
    public float value
    {
        get { return m_value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v != m_value)
            {
                m_value = v;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public string value = "";
    public bool isSelected;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
}

public class UIPopupList : MonoBehaviour
{
    string m_value;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>The list whose onChange handlers run.</summary>
    public static UIPopupList current;

    /// <summary>Whether a popup list is open; the host or a test sets it.</summary>
    public static bool isOpen { get; set; }

    public string value
    {
        get { return m_value; }
        set { Set(value, true); }
    }

    public void Set(string value, bool notify)
    {
        if (m_value == value)
        {
            return;
        }
        m_value = value;
        if (notify)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    public void Clear()
    {
        items.Clear();
    }

    GameObject m_list;

    /// <summary>Opens the list as a click on it does: its own "Drop-down List" panel under the list's panel.</summary>
    public void Show()
    {
        // Only an empty object with a panel is made, and items is never read. NGUI's Show also
        // builds the background, the highlight and one label per item.
        m_list = new GameObject("Drop-down List");
        m_list.transform.SetParent(GetComponentInParent<UIPanel>().transform, false);
        m_list.AddComponent<UIPanel>();
        isOpen = true;
    }

    public void Close()
    {
        Destroy(m_list);
        isOpen = false;
    }
}

/// <summary>Lays out the active children in rows of maxPerLine (0: one line), cellWidth by cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal, Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start()
    {
        Reposition();
        enabled = false;
    }

    void Update()
    {
        Reposition();
        enabled = false;
    }

    public void Reposition()
    {
        repositionNow = false;
        int i = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf)
            {
                continue;
            }
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int pos = maxPerLine > 0 ? i % maxPerLine : i;
            Vector3 p = t.localPosition;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(pos * cellWidth, -line * cellHeight, p.z)
                : new Vector3(line * cellWidth, -pos * cellHeight, p.z);
            i++;
        }
    }
}
