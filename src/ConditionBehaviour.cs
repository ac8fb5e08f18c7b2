/*
 * Base for scene conditions: subclasses supply IsMet, and IsValid returns it or its negation.
 */
using UnityEngine;

public abstract class ConditionBehaviour : MonoBehaviour 
{
	[SerializeField] bool invert;

	protected abstract bool IsMet();

	public bool IsValid()
	{
		bool cond = IsMet();
		return invert ? !cond : cond;
	}
}
