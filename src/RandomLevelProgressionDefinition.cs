/*
 * Asset describing a random level progression: an ordered list of areas with a hazard pool, a
 * seed, and level time-fraction and duration bounds. Enumerating it yields the areas in list
 * order, and levelCount sums each area's levelCount.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RandomLevelProgressionDefinition : ScriptableObject, IEnumerable<AreaDefinition> {
	public List<AreaDefinition> areaData = new List<AreaDefinition>();
	
	public AreaDefinition currentArea;

	public HazardPool hazardPool;

	public int seed;

	public float minTimeFrac = 1f;
	public float maxTimeFrac = .8f;
	public float minLevelDuration = 100f;
	public float maxLevelDuration = 200f;

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	public int areaCount { get { return areaData.Count; } }
	
	public int levelCount {
		get {
			int value = 0;
			foreach(AreaDefinition area in areaData) {
				value += area.levelCount;
			}
			return value;	
		}
	}
	
	public IEnumerator<AreaDefinition> GetEnumerator() {
		return areaData.GetEnumerator();
	}
}
