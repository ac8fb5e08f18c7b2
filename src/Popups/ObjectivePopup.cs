/*
 * Objective popup that receives an event through the OnShowPopup message, fills its labels and
 * icon from the event's objective, and removes itself after a delay. Completed events show the
 * assignment with the completed title and sound for 2.5 seconds. Other objective events show the
 * story with the current title for 4.5 seconds. Anything that is not an ObjectiveEvent is logged
 * and destroyed at once.
 */
using static Localization;
using Popups;
using System;
using System.Collections;
using UnityEngine;

namespace Popups
{
	public class ObjectivePopup : MonoBehaviour
	{
		private const float BRIEFING_DISPLAY_TIME = 4.5f;

		private const float COMPLETE_DISPLAY_TIME = 2.5f;

		[SerializeField]
		protected UILabel messageLabel;

		[SerializeField]
		protected UILabel titleLabel;

		[SerializeField]
		protected UISprite icon;

		[SerializeField]
		private AudioAsset completeSound;

		private void OnShowPopup(object evt)
		{
			if (evt is ObjectiveEvent)
			{
				ObjectiveEvent objectiveEvent = (ObjectiveEvent)evt;
				float displayTime = ObjectivePopup.BRIEFING_DISPLAY_TIME;
				if (evt is ObjectiveCompletedEvent)
				{
					this.messageLabel.text = objectiveEvent.Objective.assignment;
					this.titleLabel.text = new LocalizedStringItem("newobjectives", "newobjective_completed", StringItem.Effect.NoEffect);
					AudioPlayer.Blast(this.completeSound);
					displayTime = ObjectivePopup.COMPLETE_DISPLAY_TIME;
				}
				else
				{
					this.messageLabel.text = objectiveEvent.Objective.story;
					this.titleLabel.text = new LocalizedStringItem("newobjectives", "newobjective_current", StringItem.Effect.NoEffect);
					displayTime = ObjectivePopup.BRIEFING_DISPLAY_TIME;
				}
				this.messageLabel.SetParameter("value", new UnlocalizedStringItem(objectiveEvent.Objective.TotalValue.ToString(), StringItem.Effect.NoEffect));
				this.icon.spriteName = objectiveEvent.Objective.iconName;
				// Started by method name, which Unity allows with one argument, so renaming
				// CleanUp requires changing this string too.
				base.StartCoroutine("CleanUp", displayTime);
				return;
			}
			Debug.LogError("Event for popup is not an Objective Event");
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private IEnumerator CleanUp(float displayTime)
		{
			Timer t = new Timer(displayTime, true);
			while (t)
			{
				yield return null;
			}
			UIPanel panel = base.GetComponent<UIPanel>();
			// After the hold, a 0.5 second fade lowers the panel alpha as the timer progresses,
			// and then the object is destroyed.
			t = new Timer(0.5f, true);
			while (t)
			{
				panel.alpha = 1f - t.progress;
				yield return null;
			}
			UnityEngine.Object.Destroy(base.gameObject);
			yield break;
		}
	}
}
