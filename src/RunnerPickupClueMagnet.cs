/*
 * Clue magnet whose duration is the ClueAttractor perk value; it starts its effect in Start only
 * when that value is above zero.
 */
using UnityEngine;

using MazeMovement;

public class RunnerPickupClueMagnet : RunnerPickupMagnet<PickupClue>
{
    protected override float duration{ get { return WalletHelper.GetPerkValue(WalletHelper.UpgradeTypes.ClueAttractor); } }

	protected override void Start()
	{
        base.Start();
        if(WalletHelper.GetPerkValue(WalletHelper.UpgradeTypes.ClueAttractor) > 0f)
        {
        	StartCoroutine("Implement");
        }
	}
}
