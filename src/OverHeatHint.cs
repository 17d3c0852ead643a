using UnityEngine;

/// <summary>
/// Sets the localized overheat text once; nothing changes per frame.
/// </summary>
public class OverHeatHint : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		textOverheat.text = LanguageManager.GetString("热量超限");
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	//--comment: on inspector
	[TranslateText]
	public UILabel textOverheat;
}
