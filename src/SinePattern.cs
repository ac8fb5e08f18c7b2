/*
 * Places pickups along the track, with x and y each following its own clamped sine of the forward
 * position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SinePattern : PickupPattern
{
    public float spacing = 0.1f;
    public float endPos = 1f;
    public float beginPos = 0f;

    public SineSettings xSine;
    public SineSettings ySine;

    public override IEnumerable<Vector3> GetSpawnPoints()
    {
        float dist = endPos - beginPos;
        // Example: begin 0, end 1, spacing 0.1 gives items 9, so i runs 0 to 8 and positions are
        // 0, 0.111 up to 0.889; endPos itself is never reached.
        int items = Mathf.RoundToInt(dist / spacing - 1);

        for (int i = 0; i < items; i++)
        {
            float progress = beginPos + ((float)i / items) * dist;

            yield return new Vector3(GetSine(xSine, progress), GetSine(ySine, progress), progress);
        }
    }

    float GetSine(SineSettings settings, float prog)
    {
        // With frequency 1, progress 0 to 1 covers half a sine period; the result is clamped to
        // the range -0.5 to 0.5.
        return Mathf.Clamp(Mathf.Sin(prog * Mathf.PI * settings.frequency) * settings.amplitude + settings.offset, -0.5f, 0.5f);
    }

    [Serializable]
    public class SineSettings
    {
        public float offset = 0f;
        public float amplitude = 1f;
        public float frequency = 1f;
    }
}
