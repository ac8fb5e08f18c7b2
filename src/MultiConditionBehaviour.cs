/*
 * Collects the child conditions that this combiner owns, for the And and Or subclasses to
 * evaluate.
 */
using System.Collections.Generic;

public abstract class MultiConditionBehaviour : ConditionBehaviour 
{
	protected List<ConditionBehaviour> GetManagedBehaviours()
	{
		// The true argument also returns conditions on inactive objects.
		var all = GetComponentsInChildren<ConditionBehaviour>(true);
		List<ConditionBehaviour> managed = new List<ConditionBehaviour>();
		for (int i = 0; i < all.Length; ++i)
		{
			if (IsManagedCondition(all[i]))
			{
				managed.Add(all[i]);
			}
		}
		return managed;
	}

	protected bool IsManagedCondition(ConditionBehaviour condition)
	{
		// Excludes this combiner itself and keeps a condition only when GetComponentInParents for
		// MultiConditionBehaviour returns this combiner.
		return condition != this && condition.GetComponentInParents<MultiConditionBehaviour>() == this;
	}
}
