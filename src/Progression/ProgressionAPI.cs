using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Progression
{
	/// <summary>
	/// A step of the player's progression: the experience it starts at and the one that reaches the
	/// next step.
	/// </summary>
	public class Tier
	{
		public readonly int index;
		public readonly float startXP;
		public readonly float endXP;

		public Tier(int index, float startXP, float endXP)
		{
			this.index = index;
			this.startXP = startXP;
			this.endXP = endXP;
		}
	}

	/// <summary>
	/// The player's experience, kept in the wallet as the "xp" achievement, and the tiers it passes
	/// through, read from the Progression table of tier thresholds.
	/// </summary>
	public static class ProgressionAPI
	{
		/// <summary>
		/// Called with each tier the player reaches.
		/// </summary>
		public static event Action<Tier> onProgression = tier => { };

		private static List<float> thresholds;

		private static List<float> Thresholds
		{
			get
			{
				if (thresholds == null)
				{
					Hashtable table = (Hashtable)JSON.JsonDecode(Resources.Load<TextAsset>("Progression").text);
					thresholds = new List<float>();
					foreach (object xp in (ArrayList)table["tiers"])
						thresholds.Add((float)xp);
				}
				return thresholds;
			}
		}

		public static float CurrentProgress
		{
			get { return WalletHelper.Wallet.GetAchievement(Goods.Keys.SUBJECT_XP); }
		}

		/// <summary>
		/// The highest tier whose start the player's experience has reached; the last tier has no end.
		/// </summary>
		public static Tier CurrentTier
		{
			get
			{
				int index = Thresholds.FindLastIndex(start => CurrentProgress >= start);
				return new Tier(index, Thresholds[index], index + 1 < Thresholds.Count ? Thresholds[index + 1] : float.PositiveInfinity);
			}
		}

		public static int GetIndex(Tier tier)
		{
			return tier.index;
		}

		/// <summary>
		/// How far the experience is into the tier, from 0 at its start to 1 at the next.
		/// </summary>
		public static float GetLocalProgress(Tier tier, float xp)
		{
			return Mathf.Clamp01((xp - tier.startXP) / (tier.endXP - tier.startXP));
		}
	}
}
