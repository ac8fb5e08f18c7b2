/*
 * A Breakable that, once broken, raises CrateBrokenEvent and rolls separately for a gem and a
 * sapphire coin. Each won reward is queued and handed out by a coroutine, one every 0.2 seconds.
 * Each reward is given by spawning its prefab at the crate and collecting it at once.
 * CrateBrokenEvent carries no data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MazeMovement;

public class Crate : Breakable
{
    private Queue<string> toAward = new Queue<string>();

    protected override void ObjectBroken()
    {
        base.ObjectBroken();

        GlobalEvents.Invoke(new CrateBrokenEvent());

        // Two independent rolls, so a crate can give none, one or both items.
        if (UnityEngine.Random.value < MazeRunner.GameCore.CRATE_GEM_ODDS)
        {
            toAward.Enqueue("PickUp_Gem");
        }
        if (UnityEngine.Random.value < MazeRunner.GameCore.CRATE_MEGA_COIN_ODDS)
        {
            toAward.Enqueue("PickUp_CoinSapphire");
        }

        StartCoroutine(AwardPickups());
    }

    IEnumerator AwardPickups()
    {
        while (toAward.Count > 0)
        {
            // Each prefab is loaded from Resources, spawned at the crate and picked up
            // immediately, so its normal pickup events fire without the player touching it.
            GivePickup(toAward.Dequeue());
            yield return new WaitForSeconds(0.2f);
        }
    }

    void GivePickup(string prefab)
    {
        GameObject pickupPrefab = Resources.Load<GameObject>(prefab);
        GameObject pickupObject = Instantiate(pickupPrefab, transform.position, transform.rotation) as GameObject;

        Pickup p = pickupObject.GetComponent<Pickup>();
        if (p == null)
        {
            throw new System.Exception("The pickup prefab that is linked in doesn't have a Pickup component, this is required");
        }
        p.PickUp();
    }
}

public class CrateBrokenEvent
{

}
