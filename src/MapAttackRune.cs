/*
 * Mirrors two rune statuses from ClientDataManager onto two images, swapping a sprite only when
 * its status changes. Statuses 0 to 3 use small sprites and 4 to 7 use big ones. The top value of
 * each group shows red for index 0 and blue for index 1, and the other values show green.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapAttackRune : MonoBehaviour
{
    public Sprite spSmallGreen;
    public Sprite spSmallRed;
    public Sprite spSmallBlue;

    public Sprite spBigGreen;
    public Sprite spBigRed;
    public Sprite spBigBlue;
    public Image[] imgRune;

    private ClientDataManager m_data;
    /// <summary>
    /// Cached statuses start at 0, so a status that is 0 from the start causes no sprite change and
    /// the image keeps its prefab sprite.
    /// </summary>
    private int[] m_runeStatus = new int[2];
    private MessageWidget _msgWidget;
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        _msgWidget = FindObjectOfType<MessageWidget>();
    }

    // Update is called once per frame
    void Update()
    {
        // The fixed count means imgRune and attackRuneStatus each need at least two entries.
        for (int i = 0; i < 2; i++)
        {
            if(m_runeStatus[i] != m_data.attackRuneStatus[i].status)
            {
                m_runeStatus[i] = m_data.attackRuneStatus[i].status;
                SetRuneImg(m_runeStatus[i], i);
                AddRuneMsg(m_runeStatus[i], i);
            }
        }
    }

    /// <summary>
    /// For example, status 7 with id 1 gives spBigBlue, and status 5 gives spBigGreen. Values
    /// outside 0 to 7 leave the sprite unchanged.
    /// </summary>
    void SetRuneImg( int status,int id)
    {
        switch (status)
        {
            case 0:
            case 1:
            case 2:
                imgRune[id].sprite = spSmallGreen;
                break;
            case 3:
                if (id == 0)
                {
                    imgRune[id].sprite = spSmallRed;
                }else
                {
                    imgRune[id].sprite = spSmallBlue;
                }
                break;
            case 4:
            case 5:
            case 6:
                imgRune[id].sprite = spBigGreen;
                break;
            case 7:
                if (id == 0)
                {
                    imgRune[id].sprite = spBigRed;
                }
                else
                {
                    imgRune[id].sprite = spBigBlue;
                }
                break;
            default:
                break;
        }
    }

    void AddRuneMsg(int status,int runeid)
    {
    }
}
