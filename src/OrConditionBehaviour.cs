/*
 * Passes when any managed child condition is valid, and fails when there are none.
 */
using UnityEngine;

public class OrConditionBehaviour : MultiConditionBehaviour 
{
	protected override bool IsMet()
	{
		var managed = GetManagedBehaviours();
		for (int i = 0; i < managed.Count; ++i)
		{
			if (managed[i].IsValid())
				return true;
		}
		return false;
	}
	
}
