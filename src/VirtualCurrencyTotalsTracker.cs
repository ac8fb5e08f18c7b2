/*
 * Keeps running totals of gems, coins and clues spent and received by the current user. On Start
 * it subscribes to every Goods transaction event; each event's cost currencies add to the spend
 * totals and its benefit currencies add to the received totals.
 */
using UnityEngine;
using System.Collections;

public class VirtualCurrencyTotalsTracker : MonoBehaviour {
    private WalletHelper.CurrencyTypes coinCurrencyType = WalletHelper.CurrencyTypes.Coin;
    private WalletHelper.CurrencyTypes gemCurrencyType = WalletHelper.CurrencyTypes.Gem;
    private WalletHelper.CurrencyTypes clueCurrencyType = WalletHelper.CurrencyTypes.Clue;

    private PlayerData playerData
    {
        get
        {
            // Each read calls SaveState.LoadPlayerData for the current user ID again, so every +=
            // line below goes through its own load.
            return SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
        }
    }


	// Use this for initialization
	void Start () 
    {
        GlobalEvents.Subscribe<Goods.TransactionEvent>(OnTransaction, true);
	}

    private void OnTransaction(Goods.TransactionEvent evt)
    {
        foreach (DictionaryEntry entry in evt.Product.Cost.Currency)
        {
            // Keys match the lowercase enum name, so the Gem type matches the key gem; an entry
            // with any other key is ignored.
            if (entry.Key.Equals(gemCurrencyType.ToString().ToLower()))
            {
                // Values are parsed as int from their text, e.g. a cost of 5 gems adds 5; text
                // that is not an integer makes int.Parse throw.
                playerData.TotalGemSpend += int.Parse(entry.Value.ToString());
            }
            if (entry.Key.Equals(coinCurrencyType.ToString().ToLower()))
            {
                playerData.TotalCoinSpend += int.Parse(entry.Value.ToString());
            }
            if (entry.Key.Equals(clueCurrencyType.ToString().ToLower()))
            {
                playerData.TotalClueSpend += int.Parse(entry.Value.ToString());
            }
        }
        foreach (DictionaryEntry entry in evt.Product.Benefit.Currency)
        {
            if (entry.Key.Equals(gemCurrencyType.ToString().ToLower()))
            {
                playerData.TotalGemGot += int.Parse(entry.Value.ToString());
            }
            if (entry.Key.Equals(coinCurrencyType.ToString().ToLower()))
            {
                playerData.TotalCoinGot += int.Parse(entry.Value.ToString());
            }
            if (entry.Key.Equals(clueCurrencyType.ToString().ToLower()))
            {
                playerData.TotalClueGot += int.Parse(entry.Value.ToString());
            }
        }
    }
}
