/*
 * Grants a one-time gem reward. If the saved player data shows the social bonus has not been
 * collected, it builds a product worth GEMS_FIRST_LOGIN gems and requests a reward popup. The
 * popup callback credits the wallet, marks the bonus as collected, saves the data and removes the
 * popup.
 */
using UnityEngine;

public static class SocialLoginBonus 
{
	public static int GEMS_FIRST_LOGIN
	{
		get { return (int)MazeRunner.GameCore.GEMS_FIRST_LOGIN; }
	}

	public static bool SocialBonusCollected
	{
		get 
		{
			PlayerData data = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());	
			return data.SocialBonusCollected > 0;
		}
	}
	
	public static void HandleFirstLoginBonus ()
	{
		if(!SocialBonusCollected)
		{
			Goods.Product reward = new Goods.Product("socialBonus");
			reward.Benefit = new Goods.Benefit();
			reward.Benefit.Currency.Add("gem", GEMS_FIRST_LOGIN);
			
			Popups.WatchAdsRewardPopupRequest rewardPopupRequest 
				= new Popups.WatchAdsRewardPopupRequest(reward,
				                                        delegate(Popups.ConfirmCancelPopup.Result result){
					
					// The reward is credited for any popup result, since the result is not
					// checked.
					WalletHelper.Wallet.Buy(reward, null);
					
					PlayerData data = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
					data.SocialBonusCollected = 1;
					
					SaveState.SavePlayerData(SaveState.GetCurrentUserID());
					SaveImplementation.Save();
					
					result.popup.Remove();
				});
			
			GlobalEvents.Invoke(rewardPopupRequest);
		}	
	}
}
