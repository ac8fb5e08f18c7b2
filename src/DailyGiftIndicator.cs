using UnityEngine;

/// <summary>
/// The daily gift button: shown with the text and the tap action of the owner that asked for it
/// last, and hidden when that owner lets it go.
/// </summary>
public class DailyGiftIndicator : MonoBehaviour
{
	[SerializeField]
	private UIButton button;

	[SerializeField]
	private UILabel label;

	private static DailyGiftIndicator instance;

	private object owner;
	private System.Action onClick;

	protected void Awake()
	{
		instance = this;
		button.onClick += () => onClick();
		button.gameObject.SetActive(false);
	}

	public static void RequestIndicator(object owner, StringItem text, System.Action onClick)
	{
		instance.owner = owner;
		instance.onClick = onClick;
		instance.label.text = text;
		instance.button.gameObject.SetActive(true);
	}

	public static void ReleaseIndicator(object owner)
	{
		if (instance.owner == owner)
		{
			instance.owner = null;
			instance.button.gameObject.SetActive(false);
		}
	}
}
