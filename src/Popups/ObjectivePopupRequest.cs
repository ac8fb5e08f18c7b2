/*
 * Empty request that PopupManager answers with its objectivePopupPrefab panel.
 */
using UnityEngine;
namespace Popups
{
	public class ObjectivePopupRequest
	{
		public ObjectivePopupRequest()
		{
		}
	}
}
