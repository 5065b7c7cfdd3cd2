/*
 * Tests a store manager holding one consumable, gold worth 100, and one non-consumable, no_ads.
 * Store resets the scene and wakes the manager with these catalogues, and each test buys through
 * the example component. A purchase pays only after UnityPurchasing.PayNextPurchase, so each first
 * Buy must leave the gold or the bought flag unchanged.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StoreTests
	{
		static PELLATORStoreManager Store()
		{
			Engine.Fresh();
			var store = Engine.Make<PELLATORStoreManager>("store");
			store.consumables = new[] { new PELLATORItemConsumable { id = "gold", value = 100 } };
			store.nonconsumables = new[] { new PELLATORItemNonconsumable { id = "no_ads" } };
			store.subscriptions = new PELLATORItemSubscription[0];
			return store.Wake();
		}

		[Fact]
		public void GoldIsCreditedOnlyWhenThePurchasePays()
		{
			var store = Store();
			var shop = store.gameObject.AddComponent<example>();
			var label = Engine.Make<Text>("label");
			label.gameObject.AddComponent<visualizer>().id = "gold";
			label.Wake();
			Host.Frames(1);
			Assert.True(store.inited);
			Assert.Equal("$0.99", store.FindItemByID("gold").price);

			shop.Buy("gold");
			Assert.Equal(0, PELLATORGold.Value);

			UnityPurchasing.PayNextPurchase();
			shop.Buy("gold");
			Host.Frames(1);
			Assert.Equal(100, PELLATORGold.Value);
			// The visualizer bound to "gold" writes the new value into its label.
			Assert.Equal("value= 100", label.text);
		}

		[Fact]
		public void NonConsumableIsBoughtOnlyWhenPaidAndRestoreReportsNothing()
		{
			var store = Store();
			var shop = store.gameObject.AddComponent<example>();
			var item = store.FindItemByID("no_ads");
			shop.Buy("no_ads");
			Assert.False(item.bought);
			UnityPurchasing.PayNextPurchase();
			shop.Buy("no_ads");
			Assert.True(item.bought);

			bool? restored = null;
			PELLATORStoreManager.onRestorePurchases += r => restored = r;
			store.Restore();
			// Restore with nothing bought reports false to its listeners.
			Assert.False(restored);
		}
	}
}
