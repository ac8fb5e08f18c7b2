/*
 * Checks for a server connection by requesting the status endpoint, and reads the response body as
 * an integer server time. A 5 second timeout coroutine races each request, and whichever side ends
 * first marks the ping finished. The static now property gives the stored server time while
 * connected and the local UTC Unix time otherwise.
 */
using Ext.Utils;
using System;
using System.Collections;
using UnityEngine;

public class PingServer : Initializer
{
    private bool done;
    private bool timeOut;

    #region Initializer overrides

    public override bool Finished
    {
        get { return done; }
    }

    public static int serverTime { get; private set; }

    /// <summary>
    /// serverTime is the value from the last successful ping and does not advance afterwards.
    /// </summary>
    public static int now { get { return hasConnection ? serverTime : (int)DateTimeExtensions.DateTimeToUnixTimeStamp(DateTime.UtcNow); } }
    public static bool hasConnection { get; private set; }

    public override Coroutine Initialize()
    {
        WWW req = new WWW(Web.ApiBaseUrl + "status.php");
        Debug.Log(Web.ApiBaseUrl + "status.php");
        // Coroutines are started by name so PingImpl can stop the timeout with
        // StopCoroutine("TimeOut").
        StartCoroutine("TimeOut", req);
        return StartCoroutine("PingImpl", req);
    }

    #endregion

    public Coroutine Ping()
    {
        // A timeout of an earlier ping is no timeout of this one.
        timeOut = false;
        WWW req = new WWW(Web.ApiBaseUrl + "status.php");
        StartCoroutine("TimeOut", req);
        return StartCoroutine("PingImpl", req);
    }

    IEnumerator TimeOut(WWW req)
    {
        var t = new Timer(5f, true);
        while (t)
        {
            yield return null;
        }

        // Still pending after 5 seconds: mark the ping timed out and finished, and release the
        // request.
        if (req.isDone == false)
        {
            timeOut = true;
            done = true;
            Debug.Log("Timeout!");
            req.Dispose();
        }
    }

    private IEnumerator PingImpl(WWW req)
    {
        yield return req;

        // The request has returned in time, so the pending timeout is cancelled.
        StopCoroutine("TimeOut");

        // Cleared on every ping, so a failed ping also drops an earlier connection.
        hasConnection = false;

        int time = 0;
        // A response body that is not an integer counts as no connection.
        if (!timeOut && int.TryParse(req.text, out time))
        {
            hasConnection = true;
            serverTime = time;
        }

        req.Dispose();
        done = true;
    }
}
