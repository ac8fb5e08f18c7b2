/*
 * Builds the run's loading scene in code: a fader, a scene loader, and a UI root holding the
 * loading screen and the screen that leads into the run. The loading screen gets a spinner and a
 * hints component. Screens links that loading screen to toRunner under the name Next.
 */
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// The way into a run: the loading screen with its hints preloads the run's scene, which then
		/// opens.
		static void RunnerLoading()
		{
			new GameObject("Fader").AddComponent<NGUIFader>();
			// The object initializer sets the tag before AddComponent runs, so the loader object
			// is already tagged SceneLoader when its component is attached.
			new GameObject("SceneLoader") { tag = "SceneLoader" }.AddComponent<SceneLoader>();

			var ui = new GameObject("UI Root");
			ui.AddComponent<UICamera>();
			ui.AddComponent<UIPanel>();
			var loading = Child(ui, "Loading").AddComponent<IS_LoadingScreen>();
			var hint = Child(loading.gameObject, "HintLabel").AddComponent<UILabel>();
			var hints = Hints(Child(loading.gameObject, "Hints").AddComponent<LoadingScreenHints>().Set("hintLabel", hint).Set("fadePlayer", hint.gameObject.AddComponent<UIAnimationPlayer>()));
			loading.Set("spinnerWidget", Child(loading.gameObject, "Spinner").AddComponent<UISprite>()).Set("hints", hints);
			var toRunner = Child(ui, "ToRunner").AddComponent<IS_ToRunner>();
			Screens(loading, true, ("Next", toRunner));
		}
	}
}
