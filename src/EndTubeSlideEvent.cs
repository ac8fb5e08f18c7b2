/*
 * Carries no data; the event's type alone marks the end of a tube slide.
 */
using UnityEngine;

public class EndTubeSlideEvent
{
    public EndTubeSlideEvent()
    {
    }
}
