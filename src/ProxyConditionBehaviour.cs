/*
 * Forwards another condition's IsValid, so that condition's inversion applies before this one's.
 */
using UnityEngine;

public class ProxyConditionBehaviour : ConditionBehaviour
{
	[SerializeField] ConditionBehaviour condition;

	protected override bool IsMet()
	{
		return condition.IsValid();
	}
}
