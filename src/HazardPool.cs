/*
 * A ScriptableObject asset holds a serialized list of hazard handles that is cleaned in place on
 * every read: nulls are removed and the rest sorted by name. Enumerating the pool and building the
 * counter both go through that read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HazardPool : ScriptableObject, IEnumerable<HazardHandle>
{
    [SerializeField]
    private List<HazardHandle> _hazardHandles;
    public List<HazardHandle> hazardHandles
    {
        get
        {
            Validate(_hazardHandles);
            return _hazardHandles;
        }
    }

    public Dictionary<HazardHandle, int> hazardCounter { get; private set; }
    /// <summary>
    /// Maps each distinct handle to 0; a duplicate makes Add throw, and the empty catch skips it.
    /// </summary>
    public void CreateHazardCounter()
    {
        hazardCounter = new Dictionary<HazardHandle, int>();
        foreach (var h in hazardHandles)
        {
            try
            {
                hazardCounter.Add(h, 0);
            }
            catch
            {

            }
        }
    }

    public IEnumerator<HazardHandle> GetEnumerator()
    {
        return hazardHandles.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Validate(List<HazardHandle> handles)
    {
        handles.RemoveAll(h => h == null);
        handles.Sort((a, b) => a.name.CompareTo(b.name));

    }
}
