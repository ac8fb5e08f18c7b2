using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Masks the words of a plain word list (Resources/ProfanityFilter, one a line) in typed text.
/// </summary>
public class ProfanityFilter {

	private readonly Regex words;

	/// <summary>
	/// With ignoreCase, "Crap" is masked as well as "crap".
	/// </summary>
	public ProfanityFilter(bool ignoreCase) {
		string[] list = Resources.Load<TextAsset>("ProfanityFilter").text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		words = new Regex(@"\b(" + string.Join("|", list.Select(w => Regex.Escape(w.Trim())).ToArray()) + @")\b", ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
	}

	/// <summary>
	/// Each listed word that stands on its own turns into as many asterisks.
	/// </summary>
	public string FilterInput(string text) {
		return words.Replace(text, m => new string('*', m.Length));
	}
}
