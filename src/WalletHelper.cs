/*
 * Static front for the player's wallet that maps enum currency and upgrade types to the string
 * keys the wallet stores. Currency is granted or spent by building one-off Products and running
 * them through Wallet.Buy. The wallet is loaded once from the current user's save data and cached.
 * Session perks kept beside it adjust upgrade values read from achievements, and ResetAllData
 * clears both the cached wallet and the perks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MazeRunner;
using Goods;
using static GambleGame;

public static class WalletHelper
{
	public enum CurrencyTypes{
		Coin = 1,
		Gem = 2,
		Clue = 3
	};
	
	public static IDictionary<CurrencyTypes, string> currencyStrings = new Dictionary<CurrencyTypes, string>(){
		{CurrencyTypes.Coin, "coin"},
		{CurrencyTypes.Gem, "gem"},
		{CurrencyTypes.Clue, "clue"}
	};

    public enum UpgradeTypes
    {
		CoinMagnet = 4,
		PowerRevive = 5,
		SpeedUp = 7,
		StaminaUp = 8,
		CoinMagnetDurationBoost = 9,
		GemsInCrates = 10,
		CoinMagnetExperienceBoost = 11,
		StaminaDurationBoost = 12,
		MegaCoins = 13,
		Freevive = 14,
		StaminaExperienceBoost = 15,
		MegaCoinInCrates = 16,
		GladeDoors = 17,
		ClueAttractor = 18,
		None = 19,
		TimeBoost = 20,
		GrieverLives = 21,
    };


    /// <summary>
    /// Only these six upgrade types have a key; GetUpgradeValue on any other type throws
    /// KeyNotFoundException.
    /// </summary>
    private static IDictionary<UpgradeTypes, string> upgradeStrings = new Dictionary<UpgradeTypes, string>() {
		{ UpgradeTypes.CoinMagnet, "coinmagnet" },
		{ UpgradeTypes.PowerRevive, "powerrevive" },
		{ UpgradeTypes.TimeBoost, "timeboost" },
		{ UpgradeTypes.SpeedUp, "speedup"},
        { UpgradeTypes.StaminaUp, "staminaup"},
        { UpgradeTypes.GrieverLives, "grieverlives"}
		
    };

    public class PerkInfo {
        public float value;
        public GambleGame.PerkCombineType combineType;
    }

    private static Dictionary<UpgradeTypes, PerkInfo> perks = new Dictionary<UpgradeTypes, PerkInfo>();


	private static Wallet _wallet;
	/// <summary>
	/// The wallet is loaded on first access and cached, so a later change of current user is not
	/// picked up until ResetAllData clears the cache.
	/// </summary>
	public static Wallet Wallet {
		
		get {
			if( _wallet == null ) {
				PlayerData player = SaveState.LoadPlayerData( SaveState.GetCurrentUserID() );
				_wallet = player.Wallet;
			}
			
			return _wallet;
		}
	}
    public static void ResetAllData()
    {
        _wallet = null;
        ResetPerks();
    }

    /// <summary>
    /// Grants currency as a product carrying only a benefit, so on success the grant goes through
    /// Buy and is saved and announced with a TransactionEvent like a purchase.
    /// </summary>
    public static bool AddCurrency(CurrencyTypes type, string subject, float amount = 1)
    {
        Product product = new Product(subject);
        product.Identifier = "receive currency";
        product.Benefit = new Benefit(new Hashtable());
		product.Benefit.Currency[GetCurrencyString(type)] = amount;

        return Wallet.Buy(product, OnTransactionCallback);
    }

    private static void OnTransactionCallback(Product product, Cost cost) {
        
    }

    public static void ReGiftAchievements() {

		Debug.Log("[WalletHelper] Regifting achievements");
		
        // Uses GiftAchievements, so currency benefits are not given again. Each purchased
        // product's achievement values are summed onto those already held.
        foreach (KeyValuePair<string, Goody> pair in IapWrapper.Products) {
            if (IapWrapper.Store.IsPurchasedProduct(IapWrapper.GetStoreIdentifier(pair.Value))) {
				
				Debug.Log("[WalletHelper] Regift: " + pair.Key);
				
                Wallet.GiftAchievements(pair.Value);
            }
        }
    }

    /// <summary>
    /// Spends through Buy, so an unaffordable amount changes nothing and the callback receives the
    /// shortfall.
    /// </summary>
    public static bool DeductCurrency(CurrencyTypes type, string subject, float number, System.Action<Product, Cost> callback) {
		Product product = new Product(subject);
        product.Identifier = subject;
        product.Cost = new Cost();
        product.Cost.Currency[GetCurrencyString(type)] = number;

        return Wallet.Buy(product, callback);
    }

    public static float GetCurrency( CurrencyTypes type ) {
        return Wallet.GetCurrency(GetCurrencyString(type));
    }
	
	/// <summary>
	/// Perks sit on top of the stored value: base 2 with an additive perk of 1 gives 3, and with a
	/// multiplicative perk of 0.5 gives 2 × 1.5 = 3.
	/// </summary>
	public static float GetUpgradeValue( UpgradeTypes type ) {
		float value = Wallet.GetAchievement( upgradeStrings[type] );
        if (perks.ContainsKey(type))
        {
            if (perks[type].combineType == PerkCombineType.Additive)
                value += perks[type].value;
            else
                value *= (1+perks[type].value);
        }
		return value;
	}

    public static void GivePerk(UpgradeTypes type, float value, PerkCombineType comb) {
        Debug.Log("giving perk: " + type);
        // A second perk of the same type replaces the first rather than stacking.
        if (!perks.ContainsKey(type))
            perks.Add(type, new PerkInfo() );
        perks[type].value = value;
        perks[type].combineType = comb;
    }

    public static float GetPerkValue(UpgradeTypes type) {
        return perks.ContainsKey(type) ? perks[type].value : 0;
    }

    public static void ResetPerks()
    {
        perks = new Dictionary<UpgradeTypes, PerkInfo>();
    }

    /// <summary>
    /// Unknown types fall back to "coin" after logging.
    /// </summary>
    private static string GetCurrencyString(CurrencyTypes type) {
        try {
            return currencyStrings[type];
        } 
        catch (KeyNotFoundException) 
        {
            Debug.Log("Couldnt find currency type " + type);
            return "coin";
        }
    }


}
