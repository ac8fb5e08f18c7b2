using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's settings, each kept in PlayerPrefs under its class name.
/// </summary>
public static class Options {

	/// <summary>
	/// Holds one shared instance of each option.
	/// </summary>
	public static class Manager {

		private static readonly Dictionary<Type, object> options = new Dictionary<Type, object>();

		public static T Get<T>() where T : new() {
			object option;
			if (!options.TryGetValue(typeof(T), out option)) {
				option = new T();
				options[typeof(T)] = option;
			}
			return (T)option;
		}
	}

	/// <summary>
	/// A notification the player may turn off; on by default.
	/// </summary>
	public abstract class Notification {
		public bool Value {
			get { return PlayerPrefs.GetInt("Options." + GetType().Name, 1) == 1; }
			set { PlayerPrefs.SetInt("Options." + GetType().Name, value ? 1 : 0); }
		}
	}

	public class NotifyGiftAvailable : Notification {
	}

	public class NotifyGiftExpired : Notification {
	}

	public class AudioMode {
		public enum Mode {
			On,
			Off
		}

		public Mode Value {
			get { return (Mode)PlayerPrefs.GetInt("Options.AudioMode", (int)Mode.On); }
			set { PlayerPrefs.SetInt("Options.AudioMode", (int)value); }
		}
	}
}
