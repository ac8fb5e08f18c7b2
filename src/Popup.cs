/*
 * Base for popups whose onPopupRemoved action runs when the object is destroyed.
 */
using System;
using UnityEngine;
public abstract class Popup : MonoBehaviour
{
	public abstract System.Action onPopupRemoved
	{
		get;
		set;
	}
	protected virtual void OnDestroy()
	{
		this.onPopupRemoved();
	}
}
