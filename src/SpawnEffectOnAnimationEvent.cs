/*
 * Spawns effect prefabs by name when animation events call it. Every entry whose name matches,
 * ignoring case, is instantiated unparented at its spawn location's position.
 */
using UnityEngine;

public class SpawnEffectOnAnimationEvent : MonoBehaviour 
{
	[SerializeField]
	private EffectInfo[] effects;
	
	public void SpawnEffect(string name)
	{
        foreach (EffectInfo info in effects)
		{
            if (info.effectName.Equals(name, System.StringComparison.InvariantCultureIgnoreCase))
			{
				GameObject g = Instantiate(info.prefab) as GameObject;
				g.transform.position = info.spawnLocation.position;
			}
		}
	}
	
	[System.Serializable]
	public class EffectInfo
	{
		public string effectName;
		public GameObject prefab;
		public Transform spawnLocation;

        public EffectInfo() { }
	}
}
