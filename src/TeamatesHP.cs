/*
 * Holds the alive and dead sprites, set in the Inspector, that each TeamateHeadHP child reads from
 * its parent.
 */
using UnityEngine;

public class TeamatesHP : MonoBehaviour
{
    public Sprite spHeroRedAlive;
    public Sprite spHeroBlueAlive;
    public Sprite spHeroDead;
    public Sprite spSapperRedAlive;
    public Sprite spSapperBlueAlive;
    public Sprite spSapperDead;
    public Sprite spInfantryRedAlive;
    public Sprite spInfantryBlueAlive;
    public Sprite spInfantryDead;

    // Use this for initialization
    void Start()
    {
    }
}
