using UnityEngine;
/// <summary>
/// Sets its label from a language key when it starts.
/// </summary>
public class MaskWaitHelp : MonoBehaviour
{
    [TranslateText]
    public UILabel textLabel;
    public string label;

    // Use this for initialization
    void Start()
    {
        textLabel.text = LanguageManager.GetString(label);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
