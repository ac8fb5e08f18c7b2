/*
 * Waits until localization finishes loading. If social features are then unavailable, it
 * deactivates its GameObject and repositions an active parent UIGrid so the gap closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UserData
{
	public class SocialDisabler : MonoBehaviour
	{
		protected IEnumerator Start()
		{
			while (!Localization.loadingFinished)
			{
				yield return null;
			}
		
			if (!SocialWrapper.IsAvailable)
			{
				var grid = gameObject.GetComponentInParents<UIGrid>();
			
				gameObject.SetActive(false);

				if (grid != null && grid.gameObject.activeInHierarchy)
				{
					grid.Reposition();
				}
			}
		}
	}
}
