using UnityEngine;

public abstract class ConditionBehaviour : MonoBehaviour 
{
	[SerializeField] bool invert;

	protected abstract bool IsMet();

	/// <summary>
	/// IsMet always runs; invert only flips its result.
	/// </summary>
	public bool IsValid()
	{
		bool cond = IsMet();
		bool not = invert ? !cond : cond;
		return not;
	}
}
