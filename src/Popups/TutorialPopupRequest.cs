/*
 * Request carrying a NarratedMessage and an optional callback, which PopupManager passes whole to
 * TutorialPopup.Initialize.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class TutorialPopupRequest
	{
		public NarratedMessage data;
		public System.Action callback;
		public TutorialPopupRequest(NarratedMessage data, System.Action callback = null)
		{
			this.data = data;
			this.callback = callback;
		}
	}
}
