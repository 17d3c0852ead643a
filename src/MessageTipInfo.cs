using UnityEngine;

/// <summary>
/// Tip banner that removes itself after showTime seconds.
/// </summary>
public class MessageTipInfo : MonoBehaviour
{
    public float showTime;
    [TranslateText]
    public UILabel messageData;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        showTime -= Time.deltaTime;
        if (showTime < 0)
        {
            Destroy(gameObject);
        }
    }

    public void SetMessage(string info)
    {
        messageData.text = LanguageManager.GetString(info);
    }
}
