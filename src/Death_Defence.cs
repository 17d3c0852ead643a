using UnityEngine;

/// <summary>
/// Removes its own object once showTime seconds have passed.
/// </summary>
public class Death_Defence : MonoBehaviour
{
    public float showTime;
    float time;    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if(time > showTime)
        {
            Destroy(gameObject);
        }
    }
}
