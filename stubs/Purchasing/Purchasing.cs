// Stand-in for Unity IAP (UnityEngine.Purchasing, a billing service): initialization hands back the
// products the builder was given; every purchase is declined and nothing is restored. Only a test's own
// UnityPurchasing.PayNextPurchase() call lets one purchase through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum PurchaseProcessingResult { Complete }
	public enum AndroidStore { NotSpecified, GooglePlay }
	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

	public interface IStoreConfiguration { }
	public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }

	// Store names for IDs.
	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class MacAppStore { public const string Name = "MacAppStore"; }
	public static class WinRT { public const string Name = "WinRT"; }
	public static class AmazonApps { public const string Name = "AmazonApps"; }

	// Store-specific ids of one product: store name -> id.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		static StandardPurchasingModule instance;

		public AndroidStore androidStore = AndroidStore.NotSpecified;
		public FakeStoreUIMode useFakeStoreUIMode;

		public static StandardPurchasingModule Instance() { return instance ?? (instance = new StandardPurchasingModule()); }
	}

	public class ConfigurationBuilder
	{
		class MicrosoftConfiguration : IMicrosoftConfiguration { public bool useMockBillingSystem { get; set; } }

		readonly MicrosoftConfiguration microsoft = new MicrosoftConfiguration();
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The module argument is ignored here.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)microsoft; }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// storeIDs is ignored, so each product keeps only its own id, unlike Unity IAP, which
			// asks each store for the product under the id given for that store.
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public readonly string id;
		public readonly ProductType type;

		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class ProductMetadata
	{
		public string localizedTitle;
		public string localizedDescription = "";
		/// <summary>
		/// Every product is priced in this currency here, whatever the player's store.
		/// </summary>
		public string isoCurrencyCode = "USD";
		public decimal localizedPrice;
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true in this stub; in Unity IAP the store decides, and a product it does not sell
		/// is not available to purchase.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// The stand-in store lists every product at one plain price.
			metadata = new ProductMetadata { localizedTitle = definition.id, localizedPrice = 0.99m };
			metadata.localizedPriceString = "$" + metadata.localizedPrice.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] products) { all = products; }

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public static class UnityPurchasing
	{
		static bool payNext;
		static int transactions;

		// Answers at once with a controller holding the builder's products.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// The listener is called before Initialize returns, unlike Unity IAP, which calls
			// OnInitialized later, once the store has answered.
			Store store = new Store(listener, new ProductCollection(builder.products.Select(d => new Product(d)).ToArray()));
			listener.OnInitialized(store, store);
		}

		// Test-only: makes the next InitiatePurchase pay (ProcessPurchase) instead of being declined.
		// Nothing in the game calls it.
		public static void PayNextPurchase() { payNext = true; }

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

			public void InitiatePurchase(Product product)
			{
				if (!payNext)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				payNext = false;
				product.transactionID = "standin-" + ++transactions;
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"ProductID\":\"" + product.definition.id + "\"}";
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

			// Nothing was bought here before, so nothing is restored.
			public void RestoreTransactions(Action<bool> callback) { callback(false); }
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public int purchaseState { get; private set; }
		public string purchaseToken { get; private set; }
	}

	// Holds no store keys, so no receipt can be proven genuine: every receipt is refused.
	public class CrossPlatformValidator
	{
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("Receipt cannot be validated: " + unityIAPReceipt);
		}
	}
}
