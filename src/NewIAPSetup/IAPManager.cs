/*
 * Connects the game to Unity Purchasing and PlayFab. It registers each configured IAPInfo as a
 * store product, starts purchases, validates each Google Play receipt with PlayFab, and then
 * grants the bundled coins, tickets, cars, levels or skins to the shared GameManager player data.
 * A purchase runs BuyItem → store → ProcessPurchase → PlayFab validation callback →
 * ReceiptValidated → ProvideContent. _processingPayment stays set while one purchase is in flight
 * and is cleared by the success, failure and already-used paths. Initialize starts store setup,
 * and methods that read _StoreController need OnInitialized to have run first. Ownership and
 * timed-offer checks decide which products may still be offered.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using PlayFab.ClientModels;
using PlayFab;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace NewIAPSetup
{
	/// <summary>
	/// Singleton that is also the IStoreListener passed to UnityPurchasing.Initialize, so the store
	/// calls OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this
	/// object.
	/// </summary>
	public class IAPManager : SingletonBase<IAPManager>, IStoreListener
	{
		
		private IStoreController _StoreController;          // The Unity Purchasing system.
		private IExtensionProvider _StoreExtensionProvider; // The store-specific Purchasing subsystems.

		/// <summary>
		/// Inspector-set product catalogue used for store registration, content grants and purchase
		/// rules. An entry's store SKU is its SkuEnum name, or its SKU field when SkuEnum is
		/// sku_custom.
		/// </summary>
		[SerializeField]
		private List<IAPInfo> AllIAPInfos;

		/// <summary>
		/// Built by CreateIAPInfoLookUpTable and holds only non-custom entries, keyed by enum.
		/// </summary>
		private Dictionary<SKUEnum, IAPInfo> _iapInfos;
		/// <summary>
		/// Localized price strings keyed by product id, filled in OnInitialized and empty until the
		/// store has initialized.
		/// </summary>
		private Dictionary<string, string> _priceDictionary = new Dictionary<string, string>();
		/// <summary>
		/// Products that already had a receipt at store initialization while PlayFab was not ready;
		/// CheckReceipts replays them.
		/// </summary>
		private List<Product> _ownedReceipts = new List<Product>();
		private bool _delegatesActive;
		/// <summary>
		/// Set after InitiatePurchase starts and cleared by the result handlers; BuyItem refuses a
		/// new purchase while ProcessingPayment reports it.
		/// </summary>
		private bool _processingPayment;
		/// <summary>
		/// Set in OnInitialized and read by IsInit; nothing here sets it back to false.
		/// </summary>
		private bool initilized;
		/// <summary>
		/// Location the current purchase came from, taken from the BuyItem sports event and logged
		/// with a successful purchase.
		/// </summary>
		private string purchaseLocation = string.Empty;
		/// <summary>
		/// Returned by GetPriceAndCurrency when no price is cached for an id.
		/// </summary>
		public static string priceError = "-";

		/// <summary>
		/// Replays queued receipts and confirms pending purchases. Because CheckReceipts reads
		/// _StoreController, the store must already be initialized.
		/// </summary>
		public void ManualCheck()
		{
			CheckReceipts();
		}

		/// <summary>
		/// Price data for one store product. GetMarketItemInfo leaves it at its defaults (null id
		/// and currency, price 0) when it finds no product.
		/// </summary>
		public struct MarketItemInfo
		{
			public string itemID;
			public double localizedPrice;
			public string currencyCode;
		}

		protected override void OnAwake()
		{
			base.OnAwake();
		}

		/// <summary>
		/// Coroutine form of Initialize: it sets up synchronously, then yields one frame. Store
		/// setup itself completes later in OnInitialized or OnInitializeFailed.
		/// </summary>
		public IEnumerator Init()
		{
			Initialize();
			yield return null;
		}

		/// <summary>
		/// Initializes the IAP manager.
		/// </summary>
		public void Initialize()
		{
			CreateIAPInfoLookUpTable();

			// Create ConfigurationBuilder.
			// Add products with product identifiers for all applicable stores.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// Each entry becomes one store product under the same SKU string that ProvideContent
			// and CanPurchaseProduct match against. The IDs map that SKU to the Apple and Google
			// Play store ids.
			foreach (var info in AllIAPInfos)
			{
				string skuString = string.Empty;
				if (info.SkuEnum == SKUEnum.sku_custom)
				{
					skuString = info.SKU;
				}
				else
				{
					skuString = info.SkuEnum.ToString();
				}
				// Entries marked NonConsumable register as non-consumable; all others register as
				// consumable.
				builder.AddProduct(skuString, info.NonConsumable ? ProductType.NonConsumable : ProductType.Consumable, new IDs
				{
					{ info.iOSStoreId, AppleAppStore.Name },
					{ info.AndroidStoreId, GooglePlay.Name },
				});
			}
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);

			// Lets other code buy through a BuyItem sports event whose EventObject is a two-string
			// array holding the SKU first and the purchase location second. The location is stored
			// before BuyItem runs so that ReceiptValidated can log it.
			SportsEventManager.AddObserver(() =>
			{
				return "IAPManager";
			}, (se) =>
			{
				var productSkuAndHome = (string[])se.EventObject;

				purchaseLocation = productSkuAndHome[1];

				BuyItem(productSkuAndHome[0]);
			}, SportsEvents.BuyItem);
		}

		/// <summary>
		/// Indexes entries by SkuEnum and skips sku_custom ones, since several entries can share
		/// that value. Two non-custom entries with the same enum make Dictionary.Add throw.
		/// </summary>
		private void CreateIAPInfoLookUpTable()
		{
			_iapInfos = new Dictionary<SKUEnum, IAPInfo>();
			for (int i = 0; i < AllIAPInfos.Count; i++)
			{
				if (AllIAPInfos[i].SkuEnum != SKUEnum.sku_custom) {
					_iapInfos.Add(AllIAPInfos[i].SkuEnum, AllIAPInfos[i]);
				}
			}
		}

		/// <summary>
		/// Returns the entry for a non-custom enum. An enum value with no entry in AllIAPInfos
		/// makes the dictionary indexer throw KeyNotFoundException. Custom SKUs cannot be looked up
		/// this way and return null.
		/// </summary>
		public IAPInfo GetIapInfo(SKUEnum sku)
		{
			if (sku != SKUEnum.sku_custom)
			{
				return _iapInfos[sku];
			}
			else
			{
				Debug.LogError("can't return iap info for sku " + sku.ToString());
				return null;
			}
		}

		private void SetupDelegates(bool activate)
		{
			// Records the requested state; asking for the current state returns early without
			// change.
			if (activate == _delegatesActive)
			{
				return;
			}

			_delegatesActive = activate;
		}

		// products data
		public string GetProductName(string sku)
		{
			// Uses the store's localized title, falling back to the SKU itself when the product is
			// unknown or its title is empty.
			var product = _StoreController.products.WithID(sku);

			if (product == null || product.metadata.localizedTitle.Equals(string.Empty))
				return sku;

			return product.metadata.localizedTitle;
		}

		/// <summary>
		/// Reads live store metadata. The decimal price is cast to double for the analytics calls
		/// in BuyItem and ReceiptValidated.
		/// </summary>
		public MarketItemInfo GetMarketItemInfo(string sku)
		{
			Debug.Log("GetMarketItemInfo with sku " + sku);
			Product product = _StoreController.products.WithID(sku);
			Debug.Log("Found product " + sku + " from _StoreController.products: " + (product != null));
			var marketInfo = new MarketItemInfo();

			if (product != null)
			{
				marketInfo.itemID = sku;
				marketInfo.localizedPrice = (double)product.metadata.localizedPrice;
				marketInfo.currencyCode = product.metadata.isoCurrencyCode;
			}

			return marketInfo;
		}

		/// <summary>
		/// OnInitialized sets both references together, so this becomes true only after a
		/// successful store initialization.
		/// </summary>
		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return _StoreController != null && _StoreExtensionProvider != null;
		}

		/// <summary>
		/// Buy a product and inform with events about the results.
		/// </summary>
		/// <param name="sku">The product identifier</param>
		public bool BuyItem(string sku)
		{
			// Returns true only when a purchase was handed to the store. It returns false when a
			// purchase is already in flight, the store is not initialized, the product is unknown
			// or unavailable, or an exception is thrown.
			if (ProcessingPayment())
			{

				UnityEngine.Debug.Log("Controller: " + _StoreController);
				UnityEngine.Debug.Log("Extension: " + _StoreExtensionProvider);

				UnityEngine.Debug.Log("#IAP Processing payment. Allow only one at a time");
				return false;
			}

			try {
				if (IsInitialized())
				{
					Product product = _StoreController.products.WithID(sku);

					if (product != null && product.availableToPurchase)
					{
						UnityEngine.Debug.Log(string.Format("#IAP Purchasing product asychronously: '{0}'", product.definition.id));
						
						// A new purchase is not the broken one recorded earlier for this product.
						SingletonBase<GameManager>.Instance.PlayerData.purchaseReceipts.Remove(product.definition.id);
						// This will take the user to the store, which will then send back the OnPurchaseXXXX delegates.
						_StoreController.InitiatePurchase(product);

						// Checkout is logged after InitiatePurchase, with price and currency read
						// from GetMarketItemInfo.
						SingletonBase<AnalyticsManager>.Instance.LogFacebookInitiatedCheckoutEvent(sku, "IAP", 1, true, GetMarketItemInfo(sku).currencyCode, GetMarketItemInfo(sku).localizedPrice);

						// The flag is set only once the purchase has started. The store's answer
						// later reaches ProcessPurchase or OnPurchaseFailed, whose handlers clear
						// it.
						_processingPayment = true;
						return true;
					}
					else if (product == null)
					{
						UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase, SKU: " + sku + " - Null.");
					}
					else
					{
						UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase, SKU: " + sku + " Product not available.");
					}
				}
				else
				{
					// ... report the unavailability of in-app purchasing.
					UnityEngine.Debug.Log("#IAP BuyProductID FAIL. Not initialized.");
				}
			} catch (Exception e) {
				UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Exception during purchase. " + e);
			}
			return false;
		}

		/// <summary>
		/// Restore purchases according to Android's platform documentation: https://unity3d.com/learn/tutorials/modules/beginner/live-training-archive/consumables-non-consumables?playlist=17141 and iOs documentation at https://unity3d.com/learn/tutorials/conferences/ios-development-at-unite-2016?playlist=25844
		/// </summary>
		public void RestoreTransactions()
		{
			// Restoring runs only on iPhone and macOS players and needs the extension provider
			// from OnInitialized. Restored products arrive later through ProcessPurchase, just
			// like new purchases.
			if (!IsInitialized())
			{
				Debug.Log("#IAP RestorePurchases FAIL. Not initialized.");
				return;
			}

			// iOS and OS X store can restore purchases. Google Play does not require a restore function, as purchases can be queried directly from the store.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("#IAP RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions(
					(bool result) => {
						// The first phase of restoration. If no more responses are received on ProcessPurchase then 
						// no purchases are available to be restored.
						Debug.Log("#IAP RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					}
				);
			}
			else
			{
				Debug.Log("#IAP RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		public bool ProcessingPayment()
		{
			// In debug builds, GameManager.CheckPaymentProcessingInDebugMode can switch the
			// in-flight check off. This method then returns false, which lets BuyItem start
			// overlapping purchases and makes ProvideContent and ReceiptValidated skip the parts
			// gated on it.
			if (Debug.isDebugBuild)
			{
				if (!SingletonBase<GameManager>.Instance.CheckPaymentProcessingInDebugMode)
				{
					return false;
				}
			}

			return _processingPayment;
		}

		private bool VerifyDeveloperPayload(string developerPayload)
		{
			return true;
		}

		/// <summary>
		/// Any consumable entry whose SKU field equals the argument is reported as not owned.
		/// Otherwise, ownership means the first matching PurchasedProducts entry has Amount above
		/// 0. Only the SKU field is compared here, not the SkuEnum name.
		/// </summary>
		public bool SKUAlreadyOwned(string SKU)
		{
			// Copies the player's array; the List constructor throws if PurchasedProducts is null.
			List<SKUDataObject> list = new List<SKUDataObject>(SingletonBase<GameManager>.instance.PlayerData.PurchasedProducts);
			foreach (var info in AllIAPInfos)
			{
				if (info.SKU == SKU && info.NonConsumable == false)
				{
					return false;
				}
			}

			foreach (var owned in list)
			{
				if (owned.SKU == SKU)
				{
					if (owned.Amount > 0)
					{
						return true;
					}
					else
					{
						return false;
					}
				}                                            
			}

			return false;
		}
		/// <summary>
		/// Verified a purchase and provides it to the user
		/// </summary>
		/// <param name="sku"></param>
		/// <param name="purchaseReceipt"></param>
		/// <param name="purchaseSignature"></param>
		public void ProvideContent(string sku, string purchaseReceipt, string purchaseSignature)
		{
			// Finds the catalogue entry with the same SKU rule as Initialize. An unknown SKU logs
			// an error, pauses the editor through Debug.Break and grants nothing.
			IAPInfo Info = null;
			foreach (IAPInfo info in AllIAPInfos)
			{
				if (info.SkuEnum == SKUEnum.sku_custom)
				{
					if (info.SKU == sku)
					{
						Info = info;
						break;
					}
				}
				else if (info.SkuEnum.ToString() == sku)
				{
					Info = info;
					break;
				}
			}

			if (Info == null)
			{
				Debug.LogError("NO IAP WITH SKU " + sku + " FOUND!");
				Debug.Break();
				return;
			}

			// A missing array becomes empty so that the copy below cannot throw.
			if (SingletonBase<GameManager>.instance.PlayerData.PurchasedProducts == null)
				SingletonBase<GameManager>.instance.PlayerData.PurchasedProducts = new SKUDataObject[0];

			List<SKUDataObject> productsBoughtList = new List<SKUDataObject>(SingletonBase<GameManager>.instance.PlayerData.PurchasedProducts);
			bool boughtBefore = false;
			bool boughtOrDominates = false;

			// Updates the stored count. An existing consumable entry is incremented, an existing
			// non-consumable entry is left as it is, and a SKU with no entry gets a new one with
			// Amount 1. Example: a coin pack bought twice before ends at Amount 3.
			foreach (var product in productsBoughtList)
			{
				if (product.SKU == sku)
				{
					boughtOrDominates = true;
					if (product.Amount > 0)
					{
						boughtBefore = true;
					}
					if (!Info.NonConsumable)
					{
						product.Amount++;
					}

					break;
				}
			}

			if (!boughtOrDominates)
			{
				productsBoughtList.Add(new SKUDataObject(sku, 1));
			}

			SingletonBase<GameManager>.instance.PlayerData.PurchasedProducts = productsBoughtList.ToArray();

			// A non-consumable grants its content only while its entry is not above 0. An entry
			// already above 0 returns here, but an entry found at Amount 0 is still granted.
			if (Info.NonConsumable)
			{
				if (boughtBefore)
				{
					return;
				}

				// Items the player already owns are paid out as coins instead. Example: a bundle
				// with two cars, one already open, plus one already-open level, gives the new car
				// and 400 + 200 = 600 coins.
				int CoinDifferenceCount = 0;

				foreach (IAPContent content in Info.ContentPackage)
				{
					if (content.Levels != null && content.Levels.Length > 0)
					{
						CoinDifferenceCount += this.GiveLevels(content.Levels);
					}

					if (content.Cars != null && content.Cars.Length > 0)
					{
						CoinDifferenceCount += this.GiveCars(content.Cars);
					}

					if (content.MaxTickets > 0)
					{
						GiveMaxTickets(content.MaxTickets);
					}

					if (content.SkinIDs != null)
					{
						CoinDifferenceCount += GiveSkins(content.SkinIDs);
					}
				}

				if (CoinDifferenceCount > 0)
				{
					// Compensation coins are paid only while ProcessingPayment is true. Receipts
					// replayed with no purchase in flight, or processed in debug builds with the
					// check off, give none.
					if (ProcessingPayment())
					{
						this.GiveCoins(CoinDifferenceCount);
					}
				}
			}
			else
			{
				// Consumables add their coins and tickets on every purchase, and RefillTickets
				// tops tickets up to MaxTickets.
				foreach (IAPContent content in Info.ContentPackage)
				{
					if (content.Coins > 0)
					{
						GiveCoins(content.Coins);
					}

					if (content.Tickets > 0)
					{
						GiveTickets(content.Tickets);
					}

					if (content.RefillTickets)
					{
						RefillTickets();
					}
				}
			}

            var gM = SingletonBase<GameManager>.Instance;
            var points = 0;
            var coin_pack_name = "CoinPack";
            var ticketsUnlocked = string.Empty;

            // Saved in every build; the analytics calls below run only outside debug builds.
            gM.SaveGameNow();

            if (!Debug.isDebugBuild)
            {
                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.IAPClicked, new Dictionary<string, string>
                {
                    { "SKU", sku }
                });
			
							// Points and pack name are fixed values here, sent along with the raw
							// Google Play receipt and signature.
							SingletonBase<AnalyticsController>.Instance.IapItemBought(sku,coin_pack_name,points,purchaseReceipt,purchaseSignature);
            }
		}

		/// <summary>
		/// Opens each car not yet owned and fires Car_Gained for it. Each already-owned car adds
		/// 400 to the returned coin compensation. A single Car_Unlocked_Directly event follows if
		/// any car was new.
		/// </summary>
		private int GiveCars(CarID[] cars)
		{
			bool unLockedSomeNew = false;
			int coinDifference = 0;
			foreach (CarID id in cars)
			{
				if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains((int)id))
				{
					coinDifference += 400;
				}
				else
				{
					SingletonBase<GameManager>.Instance.PlayerData.openCarIds.UnionWith(new int[] { (int)id });
					SportsEventManager.AddSportsEvent(SportsEvents.Car_Gained, (int)id);
					unLockedSomeNew = true;
				}
			}

			if (unLockedSomeNew)
			{
				SportsEventManager.AddSportsEvent(SportsEvents.Car_Unlocked_Directly, null);
			}

			return coinDifference;
		}

		/// <summary>
		/// Same pattern as GiveCars, at 200 coins per already-open level; it also fires
		/// Car_Unlocked_Directly when any level was new.
		/// </summary>
		private int GiveLevels(LevelID[] levels)
		{
			bool unLockedSomeNew = false;
			int coinDifference = 0;
			foreach (LevelID id in levels)
			{
				if (SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Contains((int)id))
				{
					coinDifference += 200;
				}
				else
				{
					SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.UnionWith(new int[] { (int)id });
					SportsEventManager.AddSportsEvent(SportsEvents.Level_Gained, (int)id);
					unLockedSomeNew = true;
				}
			}

			if (unLockedSomeNew)
			{
				SportsEventManager.AddSportsEvent(SportsEvents.Car_Unlocked_Directly, null);
			}

			return coinDifference;
		}

		/// <summary>
		/// A skin counts as owned when the id joined with every SkinGroups name is in
		/// UnlockedParts. Missing parts are added. A fully owned skin adds 150 coins and fires
		/// nothing; otherwise one Car_Outfit_Gained event is sent for the first CarID whose name
		/// appears in the id, carrying that car's number and the id.
		/// </summary>
		private int GiveSkins(List<string> skinIDs)
		{
			int coinDifference = 0;
			foreach (string id in skinIDs)
			{
				bool all = true;
				foreach (SkinGroups sG in System.Enum.GetValues(typeof(SkinGroups)))
				{
					if (!SingletonBase<GameManager>.instance.PlayerData.UnlockedParts.Contains(id + sG.ToString()))
					{
						SingletonBase<GameManager>.instance.PlayerData.UnlockedParts.Add(id + sG.ToString());
						all = false;
					}
				}

				if (all)
				{
					coinDifference += 150;
					continue;
				}

				foreach (CarID car in System.Enum.GetValues(typeof(CarID)))
				{
					if (id.Contains(car.ToString()))
					{
						SportsEventManager.AddSportsEvent(SportsEvents.Car_Outfit_Gained, new string[] { ((int)car).ToString(), id });
						break;
					}
				}
			}

			return coinDifference;
		}

		private void GiveMaxTickets(int maxTickets)
		{
		// Raises the cap only while it is at most 10, the same limit CanPurchaseProduct checks.
		// Example: a cap of 10 plus 5 becomes 15, and later grants are then ignored.
		if (SingletonBase<GameManager>.instance.PlayerData.MaxTickets <= 10)
			{
				SingletonBase<GameManager>.instance.PlayerData.MaxTickets += maxTickets;
				SportsEventManager.AddSportsEvent(SportsEvents.MaxTickets_Gained, maxTickets);
			}
		}

		private void GiveCoins(int coins)
		{
			SingletonBase<GameManager>.instance.PlayerData.coins += coins;
			CoinCountUpdater.CoinsAddedFrom(new UnityEngine.Vector3(0f, 0f));
		}

		private void GiveTickets(int tickets)
		{
			SingletonBase<GameManager>.instance.PlayerData.tickets += tickets;
		}

		private void RefillTickets()
		{
			// Only ever raises tickets; a count already at or above MaxTickets is kept as it is.
			if (SingletonBase<GameManager>.instance.PlayerData.tickets < SingletonBase<GameManager>.instance.PlayerData.MaxTickets)
			{
				SingletonBase<GameManager>.instance.PlayerData.tickets = SingletonBase<GameManager>.instance.PlayerData.MaxTickets;
			}
		}

		private void GiveRandomCarToPlayer()
		{
			var idArray = SingletonBase<GameManager>.Instance.HashSetToIntArray(
				SingletonBase<GameManager>.Instance.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine));
			// Random.Range with int arguments excludes the upper bound, so the index always falls
			// inside a non-empty array of locked cars.
			var randomIndex = UnityEngine.Random.Range(0, idArray.Length);
			var randomCarId = idArray[randomIndex];
			SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, randomCarId);
		}
		
		private void GiveRandomLevelToPlayer()
		{
			// Same selection as GiveRandomCarToPlayer, applied to levels.
			var idArray = SingletonBase<GameManager>.Instance.HashSetToIntArray(
				SingletonBase<GameManager>.Instance.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine));
			var randomIndex = UnityEngine.Random.Range(0, idArray.Length);
			var randomLevelId = idArray[randomIndex];
			SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, randomLevelId);
		}

		private void ConsumePurchase()
		{
            Debug.Log("Consuming...");
        }
		
		/// <summary>
		/// Ends the in-flight purchase after a PlayFab validation error outside the specially
		/// handled codes; no content is granted.
		/// </summary>
		private void ValidationFailed(string sku)
		{
			UnityEngine.Debug.Log("#IAP receipt validation failed for item: " + sku);
			_processingPayment = false;

			SingletonBase<AnalyticsManager>.Instance.LogEventProduct("IAPManager",AnalyticsManager.ProductStateEnum.PurchaseFail,sku);
		}

		/// <summary>
		/// Grants content first, then logs purchase analytics only while ProcessingPayment is true,
		/// so a receipt processed with no purchase in flight logs no sale. ItemBought fires in
		/// every case, and the in-flight flag is cleared last.
		/// </summary>
		private void ReceiptValidated(string sku, string purchaseReceipt, string purchaseSignature)
		{
			UnityEngine.Debug.Log("#IAP receipt validation succeeded for item: " + sku);
			ProvideContent(sku, purchaseReceipt, purchaseSignature);
			if (ProcessingPayment())
			{
				SingletonBase<AnalyticsManager>.Instance.LogFacebookPurchasedEvent(1, "IAP", sku, GetMarketItemInfo(sku).currencyCode, GetMarketItemInfo(sku).localizedPrice);
				SingletonBase<AnalyticsManager>.Instance.LogEventProduct(purchaseLocation,  AnalyticsManager.ProductStateEnum.PurchaseSuccess, sku);
			}
			SportsEventManager.AddSportsEvent(SportsEvents.ItemBought, sku);
			_processingPayment = false;
		}

		/// <summary>
		/// Returns the cached localized price string, or priceError for an id not cached by
		/// OnInitialized.
		/// </summary>
		public string GetPriceAndCurrency(string itemId)
		{
			string text = null;

			if (_priceDictionary.ContainsKey(itemId))
				text = _priceDictionary[itemId];

			UnityEngine.Debug.Log("#IAP get price for item " + itemId + ": " + (text != null ? text : "(null)"));

			if (text == null)
				return priceError;
			else
				return text;
		}

		/// <summary>
		/// Only logs the error. The store references stay null, so IsInitialized stays false and
		/// BuyItem and RestoreTransactions refuse to run.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			UnityEngine.Debug.Log("#IAP OnInitialized error: " + error);
		}

		/// <summary>
		/// Store callback for purchases; it passes the raw Unity receipt JSON and the product id to
		/// the overload below.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			UnityEngine.Debug.Log("#IAP IStoreController.ProcessPurchase: " + args);
			return ProcessPurchase(args.purchasedProduct.receipt, args.purchasedProduct.definition.id);
		}

		public PurchaseProcessingResult ProcessPurchase(string productReceipt, string productSku)
		{
			Debug.Log("#IAP process purchase " + productSku + " receipt: " + productReceipt);
			// Until PlayFab has a logged-in client, the purchase is left Pending and stays
			// unconfirmed in the store; CheckReceipts later calls ConfirmPendingPurchase.
			if (!PlayFabClientAPI.IsClientLoggedIn())
			{
				return PurchaseProcessingResult.Pending;
			}

			var receiptString = GetAndroidReceiptFromUnityJson(productReceipt);
			var signatureString = GetAndroidSignatureFromUnityJson(productReceipt);

			// A receipt missing either Google Play part is completed with no content granted.
			if (receiptString == null || signatureString == null)
			{
				UnityEngine.Debug.Log("#IAP Receipt string or signature string is NULL for " + productSku);
				return PurchaseProcessingResult.Complete;
			}
    
			Product product = _StoreController.products.WithID(productSku);

			// A product id recorded as broken is removed from the list and completed without
			// granting content. The game is saved so the removal persists.
			if (SingletonBase<GameManager>.Instance.PlayerData.purchaseReceipts.Contains(product.definition.id))
			{
				UnityEngine.Debug.Log("#IAP Found broken IAP - " + product.definition.id + " Removing product.");
				SingletonBase<GameManager>.instance.PlayerData.purchaseReceipts.RemoveAll(obj => obj == product.definition.id);
				SingletonBase<GameManager>.instance.SaveGame();
				return PurchaseProcessingResult.Complete;
			}
			else
			{
				// Validation is asynchronous: this method returns Complete below before either
				// callback runs, and content is granted later from the success callback.
				ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest
				{
				    ReceiptJson = receiptString,
				    Signature = signatureString
				};

				PlayFabClientAPI.ValidateGooglePlayPurchase(request, 
				(receipt) => ReceiptValidated(productSku, receiptString, signatureString), 
				(receipt) => 
				{ 
					// For a receipt PlayFab has already seen, content is granted again only for a
					// non-consumable, whose ProvideContent call grants nothing if the player data
					// already shows it owned. Consumables get nothing, and the in-flight flag is
					// cleared either way.
					if(receipt.Error == PlayFabErrorCode.ReceiptAlreadyUsed)
					{
						UnityEngine.Debug.Log("#IAP Receipt already used - " + product.definition.id);

						foreach (var info in AllIAPInfos)
						{
							// Skips entries that match the SKU neither as a custom SKU field nor
							// as an enum name.
							if (!(info.SKU == productSku && info.SkuEnum == SKUEnum.sku_custom) && info.SkuEnum.ToString() != productSku)
							{
								continue;
							}

							if (info.NonConsumable)
							{
								ReceiptValidated(productSku, receiptString, signatureString);
								break;
							}							
						}
						_processingPayment = false;
					}
					else if(receipt.Error == PlayFabErrorCode.Unknown)
					{
						// An Unknown error records the product id as broken and asks GameManager
						// to recheck receipts; this path leaves the in-flight flag unchanged.
						UnityEngine.Debug.Log("#IAP Found broken IAP - " + product.definition.id + " Adding to list from Playfab");
						if (!SingletonBase<GameManager>.Instance.PlayerData.purchaseReceipts.Contains(productSku))
						{
							SingletonBase<GameManager>.Instance.PlayerData.purchaseReceipts.Add(productSku);
						}
						SingletonBase<GameManager>.Instance.CheckReceipts();
					}
					else
					{
						UnityEngine.Debug.Log("#IAP Unhandled Error: " + product.definition.id + " : " + receipt.Error.ToString());
						UnityEngine.Debug.Log("#IAP error: " + receipt.ErrorMessage);
						UnityEngine.Debug.Log("#IAP error: " + receipt.Error);
						UnityEngine.Debug.Log("#IAP error: " + receipt.ErrorDetails);
						UnityEngine.Debug.Log("#IAP code: " + receipt.HttpCode);
						UnityEngine.Debug.Log("#IAP status: " + receipt.HttpStatus);

						ValidationFailed(productSku);
					}
				},
				null);
			}
			
			UnityEngine.Debug.Log("IAP: " + productSku + " purchase complete");
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Returns the top-level Payload string of a Unity receipt, or null when the JSON does not
		/// parse.
		/// </summary>
		private string GetIosReceiptFromUnityJson(string unityReceiptJson)
		{
			var jsonNode = JSON.Parse(unityReceiptJson);
			if (jsonNode == null)
			{
				return null;
			}

			return (string)jsonNode["Payload"];
		}

		/// <summary>
		/// Unity wraps the store receipt. The top-level Payload is itself a JSON string, which is
		/// parsed a second time to read its json field, the receipt text sent to PlayFab. A missing
		/// level at any step returns null.
		/// </summary>
		private string GetAndroidReceiptFromUnityJson(string unityReceiptJson)
		{
			var jsonNode = JSON.Parse(unityReceiptJson);

			if (jsonNode == null)
			{
				return null;
			}

			var receiptPayloadString = (string)jsonNode["Payload"];

			if (receiptPayloadString == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no payload for product response");
				return null;
			}

			var payloadNode = JSON.Parse(receiptPayloadString);
			if (payloadNode == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no proper payload for product response");
				return null;
			}

			var receiptString = (string)payloadNode["json"];
			if (receiptString == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no receipt for product response");
				return null;
			}

			return receiptString;
		}
        /// <summary>
        /// Same two-level parse as the receipt reader, but returns the payload's signature field.
        /// </summary>
        private string GetAndroidSignatureFromUnityJson(string unityReceiptJson)
		{
			var jsonNode = JSON.Parse(unityReceiptJson);

			if (jsonNode == null)
			{
				return null;
			}

			var receiptPayloadString = (string)jsonNode["Payload"];

			if (receiptPayloadString == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no payload for product response");
				return null;
			}

			var payloadNode = JSON.Parse(receiptPayloadString);
			if (payloadNode == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no proper payload for product response");
				return null;
			}

			var receiptSignature = (string)payloadNode["signature"];
			if (receiptSignature == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no signature for product response");
				return null;
			}

			return receiptSignature;
		}

		/// <summary>
		/// Clears the in-flight flag on every failure. Any failure other than a duplicate
		/// transaction or a user cancel records the product id as broken, once, so its next
		/// delivery to ProcessPurchase is completed without content.
		/// </summary>
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
			_processingPayment = false;
            if (p != PurchaseFailureReason.DuplicateTransaction && p != PurchaseFailureReason.UserCancelled && !SingletonBase<GameManager>.Instance.PlayerData.purchaseReceipts.Contains(i.definition.id))
            {
                UnityEngine.Debug.Log("#IAP Found broken IAP - " + i.definition.id + " Adding to list from Failed.");
                SingletonBase<GameManager>.Instance.PlayerData.purchaseReceipts.Add(i.definition.id);
                SingletonBase<GameManager>.Instance.CheckReceipts();
            }
		}

		public bool IsInit()
		{
			return initilized;
		}

		/// <summary>
		/// Store references are set before any product is processed, because ProcessPurchase reads
		/// _StoreController. Each product's price string is cached. Each product with a receipt is
		/// processed now if PlayFab is ready, or queued in _ownedReceipts otherwise.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			UnityEngine.Debug.Log("#IAP OnInitialized: PASS");
			initilized = true;
			_StoreController = controller;
			_StoreExtensionProvider = extensions;

			Debug.Log("#IAP ProductCount: " + controller.products.all.Length);
			foreach (var item in controller.products.all)
			{
				UnityEngine.Debug.Log("#IAP Item: " + item.definition.id + " price: " + item.metadata.localizedPriceString);

				_priceDictionary[item.definition.id] = item.metadata.localizedPriceString;

				if (item.hasReceipt)
				{
					UnityEngine.Debug.Log("#IAP receipt" + item.receipt);
					if (item.transactionID != null)
					{
						UnityEngine.Debug.Log("#IAP transactionID: " + item.transactionID);
					}
					else
					{
						UnityEngine.Debug.Log("#IAP transactionID: NULL");
					}
					UnityEngine.Debug.Log("#IAP store ID: " + item.definition.storeSpecificId);
					if(SingletonBase<GameManager>.Instance.PlayfabManager.Initialized)
					{
						ProcessPurchase(item.receipt, item.definition.id);
					}
					else
					{
						_ownedReceipts.Add(item);
					}
				}
			}

			UnityEngine.Debug.Log("#IAP Done listing items");

			// CheckReceipts runs now, or later when PlayfabManager raises PlayfabInitialized, so
			// queued receipts are replayed once PlayFab can validate them.
			if(!SingletonBase<GameManager>.instance.PlayfabManager.Initialized)
			{
				PlayfabManager.PlayfabInitialized += CheckReceipts;
			}
			else
			{
				CheckReceipts();
			}
		}

		/// <summary>
        /// Checks if product can be purchased, this is Consumable products only. 
        /// </summary>
        /// <param name="skuenum"></param>
        public bool CanPurchaseProduct(SKUEnum skuenum)
        {
            // Converts the enum to its SKU string; sku_custom carries no SKU of its own and is
            // refused.
            if (skuenum != SKUEnum.sku_custom)
            {
                return CanPurchaseProduct(skuenum.ToString());
            }
            else
            {
                Debug.Log("Calling buy item with custom sku without actual sku!");
                return false;
            }
        }

		/// <summary>
		/// Looks up the entry by enum name or by custom SKU field. An unknown SKU leaves the info
		/// null, which yields false.
		/// </summary>
		public bool CanPurchaseProduct(string sku)
        {
			IAPInfo infoToUse = null;
            foreach (IAPInfo info in AllIAPInfos)
            {
                if (sku == info.SkuEnum.ToString())
                {
                    infoToUse = info;
                    break;
                }
                else if (info.SkuEnum == SKUEnum.sku_custom && info.SKU == sku)
                {
                    infoToUse = info;
                    break;
                }
            }

            return CanPurchaseProduct(infoToUse, sku);
        }


		/// <summary>
		/// Matches the first entry with this Id; no match returns false.
		/// </summary>
		public bool CanPurchaseProduct(int productID)
		{
			foreach (IAPInfo info in AllIAPInfos)
			{
				if(info.Id == productID)
				{
					return CanPurchaseProduct(info);
				}
			}
			
			return false;
		}

		/// <summary>
		/// Derives the SKU string with the same rule as Initialize.
		/// </summary>
		public bool CanPurchaseProduct(IAPInfo info)
		{
			var sku = string.Empty;
			if(info.SkuEnum == SKUEnum.sku_custom)
			{
				sku = info.SKU;
			}
			else
			{
				sku = info.SkuEnum.ToString();
			}

			return CanPurchaseProduct(info, sku);
		}

		/// <summary>
		/// Time left on a timed offer: the seen time plus the entry's MinutesTheOfferLasts, minus
		/// now. Example: an offer seen 45 minutes ago that lasts 60 minutes gives 15 minutes, and
		/// the value turns negative once it expires. An unseen SKU returns TimeSpan.MinValue, and a
		/// SKU with no entry counts as 0 minutes.
		/// </summary>
		public TimeSpan TimeUntilBundleExpires(string sku)
		{
			if(SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			{
				DateTime now = SingletonBase<GameManager>.instance.GetServerOrDeviceTime();
				DateTime seenAt = SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen[sku];
				int validForMinutes = 0;
				// The loop does not break, so when several entries match, the last one sets the
				// duration.
				foreach (IAPInfo info in AllIAPInfos)
				{
					if (info.SkuEnum == SKUEnum.sku_custom)
					{
						if(info.SKU == sku)
						{
							validForMinutes = info.MinutesTheOfferLasts;
						}
					}
					else if(sku == info.SkuEnum.ToString())
					{
						validForMinutes = info.MinutesTheOfferLasts;
					}
				}
				seenAt = seenAt.AddMinutes(validForMinutes);
				return seenAt - now;
			}
			return TimeSpan.MinValue;
		}

		public DateTime BundleWasSeen(string sku)
		{
			// Returns DateTime.MinValue for an offer never seen.
			if(SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			return SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen[sku];
			return DateTime.MinValue;
		}
		public void SawBundle(string sku)
		{
			// Only the first sighting is stored, so the offer's clock starts once and later calls
			// do not extend it.
			if(!SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			{
				SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen.Add(sku,SingletonBase<GameManager>.instance.GetServerOrDeviceTime());
			}
		}

        /// <summary>
        /// A non-consumable is refused when it is already owned, past its timed window, missing a
        /// required character, or when any bundled car, level or fully owned skin is already the
        /// player's, or it raises MaxTickets while that is above 10. Refresh-tickets is refused
        /// while tickets are at MaxTickets. Other consumables are allowed, and null info is
        /// refused.
        /// </summary>
        private bool CanPurchaseProduct(IAPInfo info, string sku)
        {
            if (info != null)
            {
                if (info.NonConsumable)
                {
                    foreach (var product in SingletonBase<GameManager>.Instance.PlayerData.PurchasedProducts)
                    {
                        if (product.SKU == sku && product.Amount > 0)
                        {
                            return false;
                        }
                    }

					// Only offers with a positive duration that have already been seen can expire;
					// an unseen offer stays purchasable.
					if(info.MinutesTheOfferLasts > 0 && SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
					{
						DateTime current = SingletonBase<GameManager>.instance.GetServerOrDeviceTime();
						DateTime seen = SingletonBase<GameManager>.instance.PlayerData.TimedBundleSeen[sku];
						if(current > seen.AddMinutes(info.MinutesTheOfferLasts))
							return false;
					}

					if(info.RequiredCharacters != null)
					{
						foreach (CarID character in info.RequiredCharacters)
						{
							if(!SingletonBase<GameManager>.instance.PlayerData.openCarIds.Contains((int)character))
								return false;
						}
					}

                    foreach (IAPContent content in info.ContentPackage)
                    {
                        if (content.Cars != null)
                        {
                            foreach (CarID car in content.Cars)
                            {
                                if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains((int)car))
                                {
                                    return false;
                                }
                            }
                        }

                        if (content.Levels != null)
                        {
                            foreach (LevelID level in content.Levels)
                            {
                                if (SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Contains((int)level))
                                {
                                    return false;
                                }
                            }
                        }

                        if (content.SkinIDs != null)
                        {
                            foreach (string part in content.SkinIDs)
                            {
                                // A skin blocks the sale only when every SkinGroups part is
                                // unlocked, the same test GiveSkins uses before paying 150 coins.
                                bool all = true;
                                foreach (SkinGroups sG in System.Enum.GetValues(typeof(SkinGroups)))
                                {
                                    if (!SingletonBase<GameManager>.instance.PlayerData.UnlockedParts.Contains(part + sG.ToString()))
                                    {
                                        all = false;
                                    }
                                }
								if(all) return false;
                            }
                        }

                        if (content.MaxTickets > 0 && SingletonBase<GameManager>.Instance.PlayerData.MaxTickets > 10)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else if (sku == SKUEnum.sku_refresh_tickets.ToString())
                {
                    if (SingletonBase<GameManager>.Instance.PlayerData.tickets >=
                       SingletonBase<GameManager>.Instance.PlayerData.MaxTickets)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

		/// <summary>
		/// Replays the receipts queued in OnInitialized, then calls ConfirmPendingPurchase for
		/// every store product, including those left Pending by ProcessPurchase. Needs an
		/// initialized store.
		/// </summary>
		void CheckReceipts()
		{
			UnityEngine.Debug.Log("#IAP Checking Receipts");
			foreach(var item in _ownedReceipts)
			{
				UnityEngine.Debug.Log("#IAP Receipt: " + item);
				ProcessPurchase(item.receipt, item.definition.id);
			}

			foreach (var product in _StoreController.products.all)
			{
				_StoreController.ConfirmPendingPurchase(product);
			}

		}
	}
}
