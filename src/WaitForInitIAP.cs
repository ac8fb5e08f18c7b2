/*
 * Initializer that starts a coroutine which waits for IapWrapper to finish initializing and then
 * re-gifts achievements; Finished reports true as soon as that coroutine starts, not when it ends.
 */
using UnityEngine;
using System.Collections;

public class WaitForInitIAP : Initializer
{
    private bool initialized = false;

    public override Coroutine Initialize()
    {
        StartCoroutine("WaitAndRestore");
        this.initialized = true;
        return null;
    }

    private IEnumerator WaitAndRestore()
    {
        yield return StartCoroutine(IapWrapper.WaitForInit());
        WalletHelper.ReGiftAchievements();
    }

    public override bool Finished
    {
        get { return initialized; }
    }
}
