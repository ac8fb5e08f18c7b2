/*
 * Empty request that PopupManager answers with its settings screen popup.
 */
using UnityEngine;
namespace Popups
{
	public class SettingsMenuRequest
	{
		public SettingsMenuRequest()
		{
		}
	}
}
