/*
 * Sets its GameObject's local position to positionOnTrue or positionOnFalse whenever OnChanged
 * reports the switch value.
 */
using UnityEngine;

public class SwitchableObjectMover : SwitchableObjectBase
{
	[SerializeField]
	private Vector3	positionOnTrue;
	
	[SerializeField]
	private Vector3	positionOnFalse;
	
	protected override void OnChanged(bool active)
	{
		if(gameObject!= null)
		{
			gameObject.transform.localPosition =  active ? positionOnTrue :positionOnFalse;
		}
	}
}
