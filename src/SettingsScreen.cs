using UnityEngine;

/// <summary>
/// A page of the settings. Activating it shows it in place of the pages beside it; it is
/// initialized once, before it is first shown.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
	private bool initialized;

	public virtual void Initialize()
	{
	}

	public virtual void Activate()
	{
		if (!initialized)
		{
			initialized = true;
			Initialize();
		}
		foreach (SettingsScreen page in transform.parent.GetComponentsInChildren<SettingsScreen>(true))
		{
			page.gameObject.SetActive(page == this);
		}
	}
}
