/*
 * Lowers the full-screen resolution on large screens, once per application run through the static
 * flag, and records the native size in OriginalResolution.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour
{
	const int MIN_WIDTH = 480;
	const int MIN_HEIGHT = 800;

    public static Vector2 OriginalResolution {
		get;
		private set;
	}

	void Start()
    {
        FixResolution ();
    }

	static bool ran = false;

	void FixResolution()
	{
		if (ran) {
			return;
		}
		ran = true;
		OriginalResolution = new Vector2 (Screen.width, Screen.height);

		// These are integer divisions. A 1080 by 1920 screen gives 2 and 2, so the scale is 2 and
		// the new resolution is 540 by 960.
		float wFrac = Screen.width / MIN_WIDTH;
		float hFrac = Screen.height / MIN_HEIGHT;

		float scaleFrac = Mathf.Min (wFrac, hFrac);

		float scale = Mathf.Clamp (scaleFrac, 1f, 2f);
        Screen.SetResolution(Mathf.FloorToInt(Screen.width / scale), Mathf.FloorToInt(Screen.height / scale), true);
    }
}
