/*
 * Checks what Wallet.Buy does with catalogue products: once through a scene-built Catalogues
 * component with the totals tracker beside it, and once with a Wallet built straight from a
 * Hashtable. Balances, upgrade levels, the totals kept in the save and the shortfall reported on a
 * refused purchase are all asserted, and the first test also checks them again after a restart.
 */
using System.Collections;
using Goods;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GoodsTests
	{
		[Fact]
		public void BuyingAnUpgradeWithCoinsChangesBalanceAndAchievementsSavesAndReachesTheTotals()
		{
			Game.Fresh();
			Catalogues catalogues = null;
			Engine.Build(() =>
			{
				var go = new GameObject("Catalogues") { tag = "Catalogues" };
				catalogues = go.AddComponent<Catalogues>().Set("inventories", Assets.Catalogues());
				go.AddComponent<VirtualCurrencyTotalsTracker>();
			});
			// One frame runs the new components' start-up before the catalogues are used.
			Engine.Step();
			// Asked before they are built, the catalogues have none.
			Assert.Null(catalogues.GetCatalogue(Keys.SUBJECT_UPGRADES));
			// Initialize has to come before any GetCatalogue that is meant to return a catalogue.
			catalogues.Initialize();
			WalletHelper.AddCurrency(WalletHelper.CurrencyTypes.Coin, "test", 800);

			Assert.True(WalletHelper.Wallet.Buy(catalogues.GetCatalogue(Keys.SUBJECT_UPGRADES).Get("speedup_1")));
			// 800 coins less the upgrade's price of 500 leaves 300.
			Assert.Equal(300f, WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin));
			Assert.Equal(1f, WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.SpeedUp));
			var player = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
			// The totals tracker records everything earned (800) and spent (500), not the current
			// balance.
			Assert.Equal(800, player.TotalCoinGot);
			Assert.Equal(500, player.TotalCoinSpend);

			Game.Restart();
			Assert.Equal(300f, WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin));
			Assert.Equal(1f, WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.SpeedUp));
		}

		[Fact]
		public void APurchaseTheWalletCannotAffordOrIsNotReadyForIsRefusedWithTheShortfall()
		{
			Game.Fresh();
			var upgrades = new Catalogue(Resources.Load<TextAsset>("Goods/upgrades"));
			var wallet = new Wallet(new Hashtable { { Keys.CURRENCY, new Hashtable { { "coin", 300f } } } });
			Cost shortfall = null;
			Assert.False(wallet.Buy(upgrades.Get("speedup_1"), (product, cost) => shortfall = cost));
			// The callback receives what is missing: 500 less the 300 held is 200 coins.
			Assert.Equal(200f, shortfall.Currency["coin"]);
			Assert.Equal(300f, wallet.GetCurrency("coin"));

			// The second level of an upgrade needs the first.
			wallet = new Wallet(new Hashtable { { Keys.CURRENCY, new Hashtable { { "coin", 5000f } } } });
			var requires = new Cost();
			// The ref Cost is filled with the unmet requirement, level_speedup at least 1, and the
			// coins stay untouched.
			Assert.False(wallet.Buy(upgrades.Get("speedup_2"), null, ref requires));
			Assert.Equal(1f, requires.MinAchievements["level_speedup"]);
			Assert.Equal(5000f, wallet.GetCurrency("coin"));
		}
	}
}
