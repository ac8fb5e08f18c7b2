/*
 * Power-revive effect that only runs a timer for the configured powerReviveDuration, yielding
 * every frame until it expires. The configuration is looked up once in the parent hierarchy and
 * then cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MazeMovement;
using MazeRunner;

public class RunnerPickupPowerRevive : RunnerPickupImplementation
{
    private RunnerConfiguration _configuration = null;
    private RunnerConfiguration Configuration
    {
        get
        {
            return _configuration ?? (_configuration = transform.GetComponentInParents<RunnerConfiguration>());
        }
    }

    private float duration
    {
        get { return Configuration.powerReviveDuration; }
    }

    protected override System.Collections.IEnumerator Implement()
    {
        timer = new Timer(duration);
        Debug.Log("running pickup powerrevive for: " + duration);

       while(timer)
       {
            yield return null;
       }
    }
}
