using System.Collections;
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// Shows what watching a video earned ({VALUE} in the reward label) before it is taken.
	/// </summary>
	public class WatchAdsRewardPopup : ConfirmCancelPopup
	{
		[SerializeField]
		private UILabel rewardLabel;

		public void Initialize(Goods.Product reward)
		{
			foreach (DictionaryEntry currency in reward.Benefit.Currency)
			{
				rewardLabel.SetParameter("VALUE", new UnlocalizedStringItem(currency.Value.ToString(), StringItem.Effect.NoEffect));
			}
		}
	}
}
