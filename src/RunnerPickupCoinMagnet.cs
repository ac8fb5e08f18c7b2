/*
 * Coin magnet whose duration comes from the runner configuration's coinMagnetDuration.
 */
using UnityEngine;

using MazeMovement;

public class RunnerPickupCoinMagnet : RunnerPickupMagnet<PickupCoin>
{
    protected override float duration
    {
        get { return configuration.coinMagnetDuration; }
    }
}
