/*
 * Activates its GameObject only when its own switch state and every other hider on the same object
 * allow display. ShouldDisplay is true when Active differs from hideWhenTrue.
 */
using UnityEngine;

public class SwitchableObjectHider : SwitchableObjectBase
{
	[SerializeField]
	private bool	hideWhenTrue;

	public bool ShouldDisplay {
		get { return Active == !hideWhenTrue; }
	}

	private bool otherHidersWantDisable {
		get { 
			SwitchableObjectHider[] hiders = GetComponents<SwitchableObjectHider>();
			foreach(SwitchableObjectHider hider in hiders) {
				if(hider != this && !hider.ShouldDisplay)
					return true;
			}
			return false;
		}
	}
	
	protected override void OnChanged(bool active)
	{
		if(gameObject!= null)
		{
			gameObject.SetActive(ShouldDisplay && !otherHidersWantDisable);
		}
	}
}
