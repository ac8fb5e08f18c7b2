/*
 * Interface screen that, when activated, cross-fades the camera layer to the configured camera
 * behaviour over fadeDuration. It then waits activateNextAfter seconds and sends the "Next" event.
 * The EasingType chosen in the inspector maps to an EasingFunction, and None maps to null.
 */
using UnityEngine;
using System.Collections;

public class IS_CameraTransition : InterfaceScreen {

	[SerializeField]
	private CameraLayer cameraLayer;
	
	[SerializeField]
	private CameraBehaviour cameraBehaviour;

	[SerializeField]
	private float fadeDuration = 1.0f;

	[SerializeField]
	private float activateNextAfter = 1.0f;

	[SerializeField]
	private EasingType easingType;

	private EasingFunction easingFunction
	{
		get
		{
			switch( easingType )
			{
			case EasingType.EaseIn: return EasingFunction.easeIn;
			case EasingType.EaseInOut: return EasingFunction.easeInOut;
			case EasingType.EaseInOutMild: return EasingFunction.easeInOutMild;
			case EasingType.EaseOut: return EasingFunction.easeOut;
			case EasingType.None:
			default: return null;
			}
		}
	}

	[System.Serializable]
	public enum EasingType{
		None,
		EaseOut,
		EaseIn,
		EaseInOut,
		EaseInOutMild
	}

	protected override void Activate()
	{
		StartCoroutine("DoCrossfade");
	}

	IEnumerator DoCrossfade()
	{
		cameraLayer.CrossFade( cameraBehaviour, fadeDuration, easingFunction );
		// The wait does not depend on fadeDuration, so "Next" can be sent before or after the fade
		// ends.
		Timer t = new Timer(activateNextAfter);
		while(t){

			yield return null;

		}
		SendEvent("Next");
	}
}
