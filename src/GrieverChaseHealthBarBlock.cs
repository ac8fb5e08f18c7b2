/*
 * A health icon whose IsActive setter recolours the icon and plays the matching animation only
 * when the value changes; repeating the same value does nothing. Awake applies the active look to
 * match the initial true state. Flash plays regardless of state. Every animation reference is
 * optional, but the icon is not.
 */
using UnityEngine;

public class GrieverChaseHealthBarBlock : MonoBehaviour {
	#region Game Inspector Variables

	[SerializeField] private UIAnimationPlayer activateAnimation = null;
	[SerializeField] private UIAnimationPlayer deactivateAnimation = null;
	[SerializeField] private UIAnimationPlayer flashAnimation = null;
	[SerializeField] private UISprite icon = null;

	[SerializeField] private Color activeColor = Color.green;
	[SerializeField] private Color inactiveColor = Color.red;

	#endregion
	#region Internal Types

	// Nothing

	#endregion
	#region Internal Constants

	// Nothing

	#endregion
	#region Internal Variables

	private bool _isActive = true;

	#endregion


	#region Properties

	public bool IsActive {
		get {
			return _isActive;
		}
		set {
			if(_isActive && !value) {
				Deactivate();
			}
			else if(value && !_isActive) {
				Activate();
			}
			_isActive = value;
		}
	}

	#endregion

	protected void Awake() {
		Activate();
	}

	#region Animation Methods

	public void Flash() {
		if(flashAnimation != null) {
			flashAnimation.Play();
		}
	}

	private void Activate() {
		icon.color = activeColor;
		if(activateAnimation != null) {
			activateAnimation.Play();
		}
	}

	private void Deactivate() {
		icon.color = inactiveColor;
		if(deactivateAnimation != null) {
			deactivateAnimation.Play();
		}
	}
	#endregion
}
