/*
 * Passes only when every managed child condition is valid, and passes when there are none.
 */
using UnityEngine;

public class AndConditionBehaviour : MultiConditionBehaviour 
{
	protected override bool IsMet()
	{
		var managed = GetManagedBehaviours();
		for (int i = 0; i < managed.Count; ++i)
		{
			if (!managed[i].IsValid())
				return false;
		}
		return true;
	}
}
