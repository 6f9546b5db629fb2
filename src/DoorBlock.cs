/*
 * A block whose hp changes also fill the door hp gauge, for example 30 of 120 fills it to 0.25.
 * Its death clears the door stage before the usual death.
 */
using UnityEngine;

public class DoorBlock : Block
{
    public override float hp
    {
        get
        {
            return base.hp;
        }
        set
        {
            if (BreakDoorBoxManager.Instance != null)
            {
                BreakDoorBoxManager.Instance.doorHpGauge.fillAmount = value / maxhp;
            }
            base.hp = value;
        }
    }

    public override void DieByInGame()
    {
        BreakDoorBoxManager.Instance.Clear();

        base.DieByInGame();
    }
}
