/*
 * Base for collectable items: a Player-layer trigger or a direct PickUp call collects the item
 * once, raising RunnerPickupEvent with the item's Type before the subclass's OnPickedUp effect
 * runs. PickedUp blocks any second collection.
 */
using System;
using MazeMovement;
using UnityEngine;

public abstract class Pickup : MonoBehaviour
{
	[SerializeField]
	protected Type type;

    public bool PickedUp {get; protected set;}

    public enum Type
    {
        Coin = 0,
        Coin_Red = 1,
        Coin_Blue = 2,
        Gem = 3,
        Clue = 4,
        Breakable = 5,
        CoinMagnet = 6,
        Stamina = 7,
        ClueMagnet = 8,
        PowerRevive = 9,
        Clock = 10,
        Supply = 11,
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            PickUp();
        }
    }

    public void PickUp()
    {
        if (PickedUp == false)
        {
            PickedUp = true;
            GlobalEvents.Invoke(new RunnerPickupEvent(type));
            OnPickedUp();
        }
    }

    protected abstract void OnPickedUp();
}
