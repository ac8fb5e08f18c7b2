/*
 * Splits a time in seconds into minutes, seconds and hundredths and writes each field as two
 * digits to its own label; setting Value goes through Display, so the stored value and the labels
 * stay in step.
 */
using UnityEngine;

public class FormattedTimeDisplay : MonoBehaviour {
	#region Inspector

	[SerializeField] private UILabel lblMinutes = null;
	[SerializeField] private UILabel lblSeconds = null;
	[SerializeField] private UILabel lblHundredths = null;

	#endregion

	public struct FormattedTime {
		public float minutes;
		public float seconds;
		public float hundredths;

		public FormattedTime(float minutes, float seconds, float hundredths) {
			this.minutes = minutes;
			this.seconds = seconds;
			this.hundredths = hundredths;
		}
	}

	private float _value;
	public float Value {
		get {
			return this._value;
		}
		set {
			Display(value);
		}
	}

	/// <summary>
	/// Recolors every UILabel under this object, not only the three time labels.
	/// </summary>
	public Color Color {
		set {
			var labels = this.GetComponentsInChildren<UILabel>();
			foreach (var lbl in labels) {
				lbl.color = value;
			}
		}
	}
	
	public void Display(float seconds) {
		this._value = seconds;
		var ft = GetFormattedTime(seconds);
		lblMinutes.text = new UnlocalizedStringItem(ft.minutes.ToString("00"), StringItem.Effect.NoEffect);
		lblSeconds.text = new UnlocalizedStringItem(ft.seconds.ToString("00"), StringItem.Effect.NoEffect);
		lblHundredths.text = new UnlocalizedStringItem(ft.hundredths.ToString("00"), StringItem.Effect.NoEffect);
	}

	/// <summary>
	/// Example: 83.5 gives 1 minute, 23 seconds and 50 hundredths. Minutes are not wrapped, so 3600
	/// shows as 60 minutes.
	/// </summary>
	public static FormattedTime GetFormattedTime(float seconds) {
		int minutes = Mathf.FloorToInt(seconds / 60);
		int secs = Mathf.FloorToInt(seconds % 60);
		int hunds = Mathf.FloorToInt((seconds - Mathf.Floor(seconds)) * 100);
		return new FormattedTime(minutes, secs, hunds);
	}
}
