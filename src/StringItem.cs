using System.Collections.Generic;

/// <summary>
/// A piece of text for the interface: its Value is the text with its parameters filled in (each
/// written as {NAME} in the text) and its effect applied.
/// </summary>
public abstract class StringItem {

	public enum Effect {
		NoEffect,
		ForcedUpper,
	}

	private readonly Effect effect;
	private readonly Dictionary<string, StringItem> parameters = new Dictionary<string, StringItem>();

	protected StringItem(Effect effect) {
		this.effect = effect;
	}

	/// <summary>
	/// The text before parameters and effect.
	/// </summary>
	protected abstract string Text { get; }

	public string Value {
		get {
			string text = Text ?? string.Empty;
			foreach (KeyValuePair<string, StringItem> p in parameters) {
				text = text.Replace("{" + p.Key + "}", p.Value.Value);
			}
			return effect == Effect.ForcedUpper ? text.ToUpperInvariant() : text;
		}
	}

	public void SetParameter(string name, StringItem value) {
		parameters[name] = value;
	}

	public static implicit operator string(StringItem item) {
		return item == null ? null : item.Value;
	}

	public override string ToString() {
		return Value;
	}
}

/// <summary>
/// Text that is shown as it is, in every language.
/// </summary>
public class UnlocalizedStringItem : StringItem {

	private readonly string text;

	public UnlocalizedStringItem(string text, Effect effect = Effect.NoEffect) : base(effect) {
		this.text = text;
	}

	protected override string Text { get { return text; } }
}
