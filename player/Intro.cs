/*
 * Builds the intro cinematic's scene in code: a camera, a UI root with a caption label and a logo
 * texture, and a CinematicFlow whose two scene objects, the lift and then the logo, each carry a
 * timed list of named events. Intro creates everything in one pass. Child parents each new object,
 * and Audio makes AudioAsset instances that carry only a name. CinematicScene hands a scene its
 * event list together with the caption label, which both scenes share. The skip button is given
 * the same flow object.
 */
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// The opening cinematic: two scenes of timed events under the flow (the rising lift, then the
		/// logo), the caption label they write to, and the skip button.
		static void Intro()
		{
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();

			var ui = new GameObject("UI Root");
			ui.AddComponent<UICamera>();
			ui.AddComponent<UICanvas>();
			ui.AddComponent<UIPanel>();
			var caption = Child(ui, "Caption").AddComponent<UILabel>();
			// Starts fully transparent, and the same label is handed to both scenes through
			// CinematicScene.
			caption.alpha = 0;
			var logo = Child(ui, "LogoTexture").AddComponent<UILocalizedTexture>();

			var flow = new GameObject("Cinematic").AddComponent<CinematicFlow>();
			flow.PlayIntroCinematic = true;
			flow.gameObject.AddComponent<CinematicMusic>().introMusic = Audio("intro_music");

			var lift = Child(flow.gameObject, "Lift");
			lift.AddComponent<Animation>();
			var loop = Child(lift, "LiftLoop");
			loop.AddComponent<AudioPlayer>();
			var liftSfx = loop.AddComponent<LiftLoopSfx>();
			liftSfx.liftLoopSFX = Audio("intro_lift_loop");
			liftSfx.liftStopSFX = Audio("intro_lift_stop");
			var shake = Child(lift, "CameraShake").AddComponent<IntroCamShake>();
			// The shake is given the transform of the camera built above rather than looking one
			// up.
			shake.cameraTransform = camera.transform;
			var light = Child(lift, "LightShaft");
			light.AddComponent<Renderer>();
			// The light shaft object is what the fade-in component receives as its text.
			lift.AddComponent<Cinematic_FadeIn>().text = light;
			// Each Event's first argument becomes TimeToWait. Parameters are strings, so
			// FadeOutText gets "1" here and "1.5" in the logo scene. StopElevator alone carries an
			// audio asset: the same stop sound the lift's SFX component holds.
			CinematicScene(lift, caption,
				Event(0.5f, "StartAnimation", "lift_rise"),
				Event(0, "ScreenFadeIn"),
				Event(0, "StartElevatorSFX"),
				Event(1, "SetTextSlow", "intro_caption_1"),
				Event(3, "FadeOutText", "1"),
				Event(1, "SetText", "intro_caption_2"),
				Event(2.5f, "FadeOutText", "1"),
				Event(1, "StartMusic"),
				Event(0.5f, "SetText", "intro_caption_3"),
				Event(2.5f, "FadeOutText", "1"),
				Event(1, "StopElevator", "", liftSfx.liftStopSFX),
				Event(0, "StopElevatorSFX"),
				Event(0, "StopCameraShake"),
				Event(0.5f, "FadeIn"),
				Event(0.5f, "SetText", "intro_caption_4"),
				Event(2.5f, "FadeOutText", "1"),
				Event(1, "ScreenFadeOut_Exit"));

			var title = Child(flow.gameObject, "Logo");
			Child(title, "LogoFade").AddComponent<MR_Logo_Intro>().UITexture = logo;
			CinematicScene(title, caption,
				Event(0.5f, "ScreenFadeIn"),
				Event(0, "MRLogoFadeIn"),
				Event(2, "SetText", "intro_caption_5"),
				Event(2.5f, "MRLogoFadeOut"),
				Event(0, "FadeOutText", "1.5"),
				Event(0, "FadeOutMusic"),
				Event(2, "ScreenFadeOut_Exit"));
			// The array order is the scenes' order: the lift first, the logo second.
			flow.Scenes = new[] { lift, title };

			var skip = Child(ui, "SkipIntroduction").AddComponent<SkipIntroductionButton>();
			var button = Child(skip.gameObject, "SkipButton");
			Child(button, "SkipLabel").AddComponent<UILabel>().Set("serializedText", new SerializedString { key = "intro_skip" });
			// The skip component receives the flow itself, plus the UIButton and UIAnimationPlayer
			// added to its SkipButton child.
			skip.Set("flow", flow).Set("button", button.AddComponent<UIButton>()).Set("animationPlayer", button.AddComponent<UIAnimationPlayer>());
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			// Parents the new object under the given one and returns it, so callers can chain
			// AddComponent on the result.
			go.transform.parent = parent.transform;
			return go;
		}

		static AudioAsset Audio(string name)
		{
			// Only the name is set on the new in-memory asset.
			var asset = ScriptableObject.CreateInstance<AudioAsset>();
			asset.name = name;
			return asset;
		}

		static void CinematicScene(GameObject scene, UILabel caption, params SceneEvent[] events)
		{
			// CinematicEvents and SceneEvents sit on the same scene object, and both receive the
			// caption.
			var cinematic = scene.AddComponent<CinematicEvents>();
			cinematic.Textlabel = caption;
			cinematic.SceneEvents = events;
			scene.AddComponent<SceneEvents>().UILabel = caption;
		}

		/// A step as the scene file holds it: empty text where no function or parameter is set.
		static SceneEvent Event(float wait, string function, string parameter = "", AudioAsset audio = null)
		{
			return new SceneEvent { TimeToWait = wait, FunctionToStart = function, ParameterToSend = parameter, PlayAudio = audio };
		}
	}
}
