/*
 * Coin pickup that raises RunnerCoinEvent with its Type and plays the silver animation for blue
 * coins, gold for every other type.
 */
using System;
using MazeMovement;
using UnityEngine;

public class PickupCoin : Pickup
{
    protected override void OnPickedUp()
    {
    	GlobalEvents.Invoke( new RunnerCoinEvent(type) );

    	Hierarchy.GetComponentWithTag<ResourceAnimation>("Singletons").Play(transform,
    		(type == Type.Coin_Blue) ? PickupAnimationType.SilverCoin : PickupAnimationType.GoldCoin);
    }
}
