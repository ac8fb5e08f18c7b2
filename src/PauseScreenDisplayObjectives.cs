/*
 * Fills a pause-screen label and icon from the current objective of the tagged
 * LevelObjectiveMonitor each time the component is enabled, then fades the icon in. Awake hides
 * the icon and disables the component, so the content is set up only when other code enables it
 * later.
 */
using System.Collections;
using UnityEngine;

public class PauseScreenDisplayObjectives : MonoBehaviour
{
	private LevelObjectiveMonitor levelObjectiveMonitor;
	private LevelObjectiveMonitor ObjectiveMonitor
	{
		get
		{
			// The lookup is retried on each access until it finds the monitor, then cached.
			if (levelObjectiveMonitor == null) {
				levelObjectiveMonitor = Hierarchy.GetComponentWithTag<LevelObjectiveMonitor>("LevelObjectiveMonitor");
			}
			return levelObjectiveMonitor;
		}
	}
	
	[SerializeField]
	private UILabel displayLabel;
	[SerializeField]
	private UISprite icon;
	
	private void Awake()
	{
		icon.alpha = 0f;
		// Disabling here stops the first automatic OnEnable from running.
		enabled = false;
	}
	
	protected void OnEnable()
	{	
		LevelObjectiveMonitor.LevelObjectiveDescription currentObjective = ObjectiveMonitor.CurrentObjectiveDescription;
		// With no objective, the label and icon keep their earlier content and the icon stays
		// transparent.
		if (currentObjective == null) {
			Debug.Log("<color=red>NO OBJECTIVE</color>");
			return;
		}
		Debug.Log("<color=yellow>SET OBJECTIVE POPUP: " + currentObjective.story.Value + "</color>");
		
		displayLabel.text = currentObjective.story;
		// The objective's total value fills the "value" parameter of the story text.
		displayLabel.SetParameter("value", new UnlocalizedStringItem(currentObjective.TotalValue.ToString(), StringItem.Effect.NoEffect));
		icon.spriteName = currentObjective.iconName;
		StartCoroutine("FadeSprite");
	}
	protected void OnDisable()
	{
		// Resets the icon alpha so the next enable fades it in from zero.
		icon.alpha = 0f;
	}
	
	private IEnumerator FadeSprite()
	{
		yield return null;
		// After one frame, the icon alpha follows the timer's progress over 0.1 seconds and is
		// then set to exactly 1.
		Timer t = new Timer(0.1f, true);
		while (t) {
			icon.alpha = t.progress;
			yield return null;
		}
		icon.alpha = 1f;
	}
}
