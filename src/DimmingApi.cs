/*
 * Dims the UI behind a list of requesters. Each request raises the dim texture's target alpha to
 * maxAlpha, and the newest request decides the texture's panel depth and whether the spinner
 * shows. Update fades the alpha toward its target and hides the texture once it reaches zero with
 * no requests left. Every static call goes through the instance that Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

//! This is a wrapper around a UITexture that tweens into Dim away and back
//! into focus given via a Static method call.
//! To use this DimmingApi, add the <code>DimmingApi.cs.prefab</code> to your
//! scene.
public class DimmingApi : MonoBehaviour {
	#region Inspector

	[SerializeField] private UITexture txtrDim;
	[SerializeField] private UIPanel pnlPanel;
	/// <summary>
	/// Alpha change per second of unscaled time; at 0.3, fading from 0 to 0.8 takes about 2.7 s.
	/// </summary>
	[SerializeField] private float alphaFadeDelta = 0.3f;
	[SerializeField] private float maxAlpha = 0.8f;

	#endregion

	private static DimmingApi _instance;

	private float targetAlpha = 0f;
	private bool IsBlocking {
		get; set;
	}

	private class ObjectToPanel {
		public object requester;
		public UIPanel panel;
		public bool showSpinner;
	}
	private List<ObjectToPanel> requesters = new List<ObjectToPanel>();
	
	public static DimmingApi Instance {
		get {
			return _instance;
		}
	}

	public static UIPanel UberPanel {
		get {
			return Instance.pnlPanel;
		}
	}

	/// <summary>
	/// Requesters are compared by reference. A repeated requester is ignored with a warning and
	/// keeps its first panel and spinner setting.
	/// </summary>
	public static void RequestDim(object requester, UIPanel panel, bool showSpinner = false) {
		foreach (var x in Instance.requesters) {
			if (x.requester == requester) {
				Debug.LogWarning("Requester '" + requester + "' already in the List! This may mean Dimming will not take place the way you intended. Is this what you want?");
				return;
			}
		}

		var otp = new ObjectToPanel();
		otp.requester = requester;
		otp.panel = panel;
		otp.showSpinner = showSpinner;

		Instance.requesters.Add(otp);
		UpdateState();
	}

	private void Awake() {
		_instance = this;
	}

	/// <summary>
	/// An unknown requester is ignored; otherwise, removing it lets the previous request take over
	/// depth and spinner.
	/// </summary>
	public static void ReleaseDim(object requester) {
		ObjectToPanel otp = null;
		foreach (var x in Instance.requesters) {
			if (x.requester == requester) {
				otp = x;
				break;
			}
		}
		if (otp == null) {
			return;
		}
		Instance.requesters.Remove(otp);
		UpdateState();
	}

	private static void UpdateState() {
		Instance.IsBlocking = (Instance.requesters.Count > 0);
		if (Instance.requesters.Count > 0) {
			Instance.txtrDim.gameObject.SetActive(true);

			// Update the requester's spinner / panel state
			var otp = Instance.requesters[Instance.requesters.Count-1];
			if (otp.panel != null) {
				Instance.txtrDim.panel.depth = otp.panel.depth;
			}
			var aniPlayer = Instance.txtrDim.GetComponentInChildren<UIAnimationPlayer>(true);
			if (otp.showSpinner) {
				aniPlayer.gameObject.SetActive(true);
				aniPlayer.Play(true);
			} else {
				aniPlayer.gameObject.SetActive(false);
			}

			Instance.targetAlpha = Instance.maxAlpha;
		} else {
			Instance.targetAlpha = 0f;
		}
	}

	private void Update () {
		float da = txtrDim.alpha;
		float a = Mathf.MoveTowards(txtrDim.alpha, targetAlpha, alphaFadeDelta * Time.unscaledDeltaTime);
		if (a != da) {
			txtrDim.alpha = a;
		}
		// Hides only when fully faded and no request is active, so a request made during a
		// fade-out keeps the texture shown.
		if (Mathf.Approximately(txtrDim.alpha, 0f) && !Instance.IsBlocking) {
			Instance.txtrDim.gameObject.SetActive(false);
		}
	}
}
