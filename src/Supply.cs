/// <summary>
/// Supply-station state for the UI: constant tables for station states, action flags and UI
/// effects, plus SupplyDataItem, which wraps one SupplySync snapshot. Assigning the Supply property
/// re-derives effect. It scans the robot ID list to learn whether any robot is on the station, and
/// whether that robot is the local one. It then chooses an effect from state, bullet count and
/// occupancy.
/// </summary>
public class SupplyStateDef
{
    public const int Idle = 0;
    public const int Freed = 1;
    public const int Reload = 2;
    public const int Uninit = 3;
}

public class SupplyActionDef
{
    public const byte Offline = 0;
    public const byte Online = 1;

    public const byte Unaccepted = 0;
    public const byte Accepted = 1;

    public const byte ReloadTurnOff = 0;
    public const byte ReloadTurnOn = 1;

    public const byte No = 0;
    public const byte Yes = 1;
}

public class SupplyUIEffect
{
    public const byte None = 0;

    public const byte ClientOfflineEffect = 1;
    public const byte BulletEmptyEffect = 2;
    public const byte OccupyEffect = 3;
    public const byte FreedEffect = 4;
    public const byte OutCompelEffect = 5;
    public const byte InCompelEffect = 6;
    public const byte NormalEffect = 7;

    public const byte ErrorWithNotIdie = 8;
}

public class SupplyDataItem
{
    //--只有机器人离开补给区时，被动修改
    public byte effect;
    public bool isSelf;
    //owner
    public bool robotOn;

    private SupplySync supply;

    public SupplyDataItem()
    {
        // Neither constructor derives effect; only the Supply setter does.
        this.supply = new SupplySync();
    }

    public SupplyDataItem(SupplySync _data)
    {
        this.supply = _data;
    }

    public SupplySync Supply
    {
        get { return this.supply; }
        set 
        { 
            this.supply = value;
            this.SwitchUIEffect();
        }
    }

    private void SwitchUIEffect()
    {
        // Once effect is ClientOfflineEffect it stays there, because assigning Supply no longer
        // changes it.
        if (this.effect == SupplyUIEffect.ClientOfflineEffect)
        {
            return;
        }

        this.CheckRobotInSupply();

        // Priority order: the Freed state first (FreedEffect if the local robot is on, else
        // OccupyEffect), then zero bullets, then Idle occupancy. Any other state maps to
        // ErrorWithNotIdie.
        if (this.supply.state == SupplyStateDef.Freed)
        {
            if(this.isSelf)
            {
                this.effect = SupplyUIEffect.FreedEffect;
            }
            else
            {
                this.effect = SupplyUIEffect.OccupyEffect;
            }
        }
        else if (this.supply.usableBullets == 0)
        {
            this.effect = SupplyUIEffect.BulletEmptyEffect;
        }
        else if(this.supply.state == SupplyStateDef.Idle)
        {
            if (this.robotOn)
            {
                if (this.isSelf)
                {
                    this.effect = SupplyUIEffect.NormalEffect;
                }
                else
                {
                    this.effect = SupplyUIEffect.OccupyEffect;
                }
            }
            else if (this.effect != SupplyUIEffect.InCompelEffect)
            {
                this.effect = SupplyUIEffect.OutCompelEffect;
            }
        }
        else
        {
            this.effect = SupplyUIEffect.ErrorWithNotIdie;
        }
    }

    //-- 检测有无机器人在补给区 
    private void CheckRobotInSupply()
    {
        this.isSelf = false;
        this.robotOn = false;

        if (this.supply.rfid_robotIdArr == null)
        {
            return;
        }

        // Zero entries are skipped. Finding the local ID stops the scan with both flags true,
        // while other IDs set only robotOn; with local ID 3, [0, 5, 3] gives isSelf true.
        for (int loop = 0; loop < this.supply.rfid_robotIdArr.Length; loop++)
        {
            //--comment： 空loop
            if (this.supply.rfid_robotIdArr[loop] == 0)
            {
                continue;
            }

            if (this.supply.rfid_robotIdArr[loop] == ClientDataManager.Instance.rdata.robotID)
            {
                this.isSelf = true;
                this.robotOn = true;
                break;
            }
            else
            {
                this.isSelf = false;
                this.robotOn = true;
            }
        }
    }
}
