/*
 * Extension helpers over a list of message hooks. ContainsDisplayableMessage is true as soon as
 * any hook's WillDisplay is true, and false for an empty list. DisplaySequentially walks the hooks
 * by index. Each TryDisplay gets a continuation that moves to the next index, so hooks run one
 * after another as their callbacks fire.
 */
using System.Collections.Generic;
public static class MessageHookUtils
{
	public static bool ContainsDisplayableMessage(this System.Collections.Generic.IList<MessageHook> sequence)
	{
		for (int i = 0; i < sequence.Count; i++)
		{
			if (sequence[i].WillDisplay())
			{
				return true;
			}
		}
		return false;
	}
	public static void DisplaySequentially(this System.Collections.Generic.IList<MessageHook> sequence, System.Action onDisplayStartedCallback = null, System.Action onDisplayStoppedCallback = null)
	{
		MessageHookUtils.DisplaySequentially(sequence, onDisplayStartedCallback, onDisplayStoppedCallback, 0, false);
	}
	private static void DisplaySequentially(System.Collections.Generic.IList<MessageHook> sequence, System.Action onDisplayStartedCallback, System.Action onDisplayStoppedCallback, int sequenceIndex, bool hasDisplayed)
	{
		if (sequenceIndex < sequence.Count)
		{
			bool isDisplaying = sequence[sequenceIndex].TryDisplay(delegate(bool hasJustDisplayed)
			{
				MessageHookUtils.DisplaySequentially(sequence, onDisplayStartedCallback, onDisplayStoppedCallback, sequenceIndex + 1, hasJustDisplayed || hasDisplayed);
			});
			// Take hook A, which does not display, and hook B, which does. Started fires once, at
			// B. Stopped fires after B because the carried flag is true. If no hook displays,
			// neither callback fires.
			if (isDisplaying && !hasDisplayed && onDisplayStartedCallback != null)
			{
				onDisplayStartedCallback();
			}
		}
		else if (hasDisplayed && onDisplayStoppedCallback != null)
		{
			onDisplayStoppedCallback();
		}
	}
}
