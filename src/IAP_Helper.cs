/*
 * Connects the game's purchase table to Unity IAP and to the game server. StartIAPHelper registers
 * table entries as consumables keyed by their table Id, builds the receipt validator and starts
 * Unity Purchasing with this object as the listener. OnInitialized keeps the store controller and
 * writes store prices back into the table. PurchaseProduct starts a purchase, and ProcessPurchase
 * parses and checks the receipt before forwarding it through SendBuyPurchaseItem. The server reply
 * then drives quest progress, UI refresh and analytics, and every outcome ends by hiding the UI
 * loading indicator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using static CustomNetwork;
using RennoTro;
using static ZenvoMex.HttpNetwork;
using DG.Tweening;

public class IAP_Helper : MonoBehaviour, IStoreListener
{
	private const string STR_KOREA_CURRENCY_CODE = "KRW";

	public bool initialized = false;

	/// <summary>
	/// Set only in OnInitialized, so PurchaseProduct depends on initialization having finished.
	/// </summary>
	private IStoreController m_Controller;
	private IAppleExtensions m_AppleExtensions;

	/// <summary>
	/// Created in StartIAPHelper before Initialize, and used in ProcessPurchase only for orders
	/// that carry an orderId.
	/// </summary>
	private CrossPlatformValidator validator;

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;

		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		// Store products are matched to table rows by comparing the product's definition id with
		// the row Id as text, which is how StartIAPHelper registered them.
		List<InAppPurchaseInfo> list = MonoSingleton<InAppPurchaseTableMgr>.instance.GetAllInAppPurchaseList();

		foreach (var item in m_Controller.products.all)
		{
			if (item.availableToPurchase)
			{
				InAppPurchaseInfo col = list.Find(x => x.Id.ToString().Equals(item.definition.id));

				if(item.metadata.isoCurrencyCode == STR_KOREA_CURRENCY_CODE)
				{
					// Korean prices get 10% added, e.g. a store price of 1000 gives 1000 +
					// (int)(1000 * 0.1f) = 1100. The currency code is recorded only on this
					// branch.
					col.PriceKr = int.Parse(item.metadata.localizedPrice.ToString());
					//한국은 부가세가 들어가다보니 따로 수수료를 더한 가격이 보이게 처리 함
					col.PriceKr = col.PriceKr + (int)(col.PriceKr * 0.1f);
					col.currencyCode = item.metadata.isoCurrencyCode;
				}
				else 
				{
					// Any other currency fills PriceUs and leaves currencyCode unchanged.
					// SendBuyPurchaseItem later chooses PriceKr or PriceUs by that code.
					col.PriceUs = float.Parse(item.metadata.localizedPrice.ToString());
				}

                col.priceString = item.metadata.localizedPriceString; 
				Debug.Log("metadata.localizedPriceString: " + item.metadata.localizedPriceString);
				
				// Writes the updated row back, so later reads of the table see the localized price
				// and price string.
				MonoSingleton<InAppPurchaseTableMgr>.instance.SetInAppPurchaseList(col.Id, col);
			}
		}

		CLog.Log("success init");
		// Set only after every available product has been priced.
		initialized = true;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		CLog.Log("Purchase OK: " + e.purchasedProduct.definition.id);
		CLog.Log("Receipt: " + e.purchasedProduct.receipt);
		CLog.Log("localizedPrice: " + e.purchasedProduct.metadata.localizedPrice);
		CLog.Log("transactionID: " + e.purchasedProduct.transactionID);

		if(e.purchasedProduct.receipt != null)
		{
			// The receipt is nested JSON. The outer receipt holds a Payload string, which holds
			// json and signature, and that json is parsed again into the purchase payload.
			InAppPurchaseTableMgr.IAPReceipt       iapReceipt    = JsonUtility.FromJson<InAppPurchaseTableMgr.IAPReceipt>(e.purchasedProduct.receipt);
			InAppPurchaseTableMgr.IAPReceiptJsonData iapJsonData = new InAppPurchaseTableMgr.IAPReceiptJsonData();
			InAppPurchaseTableMgr.IAPPayLoad         iapPayLoad   = new InAppPurchaseTableMgr.IAPPayLoad();

			var transactionId   = iapReceipt.TransactionID;
			var signature       = string.Empty; 
			var receiptdata     = string.Empty;

			iapJsonData = JsonUtility.FromJson<InAppPurchaseTableMgr.IAPReceiptJsonData>(iapReceipt.Payload);
			CLog.Log("IAP_Helper::ProcessPurchase() / json : " + iapJsonData.json);
			iapPayLoad = JsonUtility.FromJson<InAppPurchaseTableMgr.IAPPayLoad>(iapJsonData.json);
			signature = iapJsonData.signature;
			receiptdata = iapJsonData.json;

			if(iapPayLoad != null)
			{
				CLog.Log("payload : " + iapPayLoad.developerPayload);
				CLog.Log("oderid : " + iapPayLoad.orderId);
				CLog.Log("packagename : " + iapPayLoad.packageName);
				CLog.Log("purchasestate : " + iapPayLoad.purchaseState);
				CLog.Log("signature : " + iapJsonData.signature);
				CLog.Log("productid : " + iapPayLoad.productId);
				CLog.Log("purchasetime : " + iapPayLoad.purchaseTime);
				CLog.Log("token : " + iapPayLoad.purchaseToken);
			}

			// Passed to the server as 1 on the empty-orderId path and as 0 after validation.
			int passBuy = 0;

			//원스토어가 발생
			if(string.IsNullOrEmpty(iapPayLoad.orderId))
			{
				passBuy = 1;
				iapPayLoad.orderId = "test" + DateTime.Now.Ticks + UnityEngine.Random.Range(1, 10000);
				SendBuyPurchaseItem(iapPayLoad, transactionId, signature, receiptdata, e.purchasedProduct.transactionID, passBuy);
			}
			else
			{
				try
				{
					// Validate throws IAPSecurityException for a bad receipt, which skips
					// SendBuyPurchaseItem. The loop below only logs the parsed receipts.
					var result = validator.Validate(e.purchasedProduct.receipt);
					CLog.Log("Receipt is valid. Contents:");

					foreach (var productReceipt in result)
					{
						CLog.Log(productReceipt.productID);
						CLog.Log(productReceipt.purchaseDate);
						CLog.Log(productReceipt.transactionID);

						var googleReceipt = productReceipt as GooglePlayReceipt;
						
						if (googleReceipt != null)
						{
							CLog.Log(googleReceipt.purchaseState);
							CLog.Log(googleReceipt.purchaseToken);
						}

						var appleReceipt = productReceipt as AppleInAppPurchaseReceipt;

						if (appleReceipt != null)
						{
							CLog.Log(appleReceipt.originalTransactionIdentifier);
							CLog.Log(appleReceipt.cancellationDate);
							CLog.Log(appleReceipt.quantity);
						}
					}

					SendBuyPurchaseItem(iapPayLoad, transactionId, signature, receiptdata, e.purchasedProduct.transactionID, passBuy);
				}
				catch (IAPSecurityException)
				{
					CLog.Log("Invalid receipt, not unlocking content");
				}
			}
		}
		
		// Complete is returned on every path, including rejected receipts, so Unity IAP treats the
		// transaction as finished and does not deliver it again.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Sends the purchase to the server with market 2. The same market value is then used to look
	/// up the table row in the reply handler.
	/// </summary>
	public void SendBuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string transactionID, string signature, string receiptdata, string productTransactionId, int passBuy)
	{
		int market = 3;
		market = 2;
		MonoSingleton<PlayerDataMgr>.instance.BuyPurchaseItem(payload, transactionID, signature, receiptdata, market, passBuy, (Packet p, bool success) =>
		{   
			if(success)
			{
  				CLog.Log("Purchase Success");
                IAPInfo info = p as IAPInfo;
				// The reply lists item ids and class ids in parallel. Each pair at the same index
				// counts as one BuyCount_SpecificItem behavior.
				var items = ZenvoMex.Utils.ConvertToIntList(info.getitems.i);
				var classes = ZenvoMex.Utils.ConvertToIntList(info.getitems.c);

				for(int i = 0; i < items.Length; i++)
					MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BuyCount_SpecificItem, classes[i], items[i] );

				if (StageShop.m_UserInfoRefresh != null)
				{
					StageShop.m_UserInfoRefresh(true);
                }

				StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
				
				// The row is found by store product id and market. It is then used to complete a
				// matching EventBM quest and to report price and currency to analytics.
				InAppPurchaseInfo iapInfo = MonoSingleton<InAppPurchaseTableMgr>.instance.GetInAppPurchaseInfobyProductId(payload.productId, market);

				// 빙고맞추기 상품 구매/boost 퀘스트 완료 처리
				if (iapInfo != null)
				{
					QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.EventBM).Find(item => item.Postcondition.Id == iapInfo.Id);
					if (questInfo != null)
					{
						MonoSingleton<UserBehaviorMgr>.instance.ImmediatelyCompleteUserBehavior(questInfo.Id, result2 => {});
					}
				}

				if (StageBM.m_SuccessPucharse_Handler != null)
				{
					StageBM.m_SuccessPucharse_Handler(iapInfo.Id);
				}

				// Korean purchases report PriceKr and all others report PriceUs, following the
				// currency code stored in OnInitialized.
				GAHelper.GABusinessEvent(productTransactionId, payload.productId, iapInfo.currencyCode, iapInfo.currencyCode == STR_KOREA_CURRENCY_CODE ? iapInfo.PriceKr : iapInfo.PriceUs);
			}
			else
			{
                StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
			}
		});
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		// Logs the failure and shows a one-button error popup unless the user cancelled. The
		// loading indicator is hidden in every case.
		CLog.Log("Purchase failed Reason : " + r);
		CLog.Log("Purchase failed:: " + item.definition.id);
		CLog.Log("Receipt failed:: " + item.receipt);
		CLog.Log("localizedPrice failed:: " + item.metadata.localizedPrice);
		CLog.Log("transactionID failed:: " + item.transactionID);

		//유저가 취소했을경우 실패메시지를 뿌리지 않고 종료시킨다
		if(r != PurchaseFailureReason.UserCancelled)
		{
			//실패 팝업
			StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash( 
                    "Type", "OneBtn",
                    "Text", LocalizationMgr.GetMessage(-303)
            ), str =>
            {
				
            }, false);
		}
		StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Only logs the reason; nothing retries initialization here.
		CLog.Log("Billing failed to initialize!");
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				CLog.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				// Ask the user if billing is disabled in device settings.
				CLog.Log("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				// Developer configuration error; check product metadata.
				CLog.Log("No products available for purchase!");
				break;
		}
	}

	private void OnDeferred(Product item)
	{
		CLog.Log("Purchase deferred: " + item.definition.id);
	}

	public void StartIAPHelper()
	{
		CLog.Log("StartIAPHelper");

		var module = StandardPurchasingModule.Instance();
		module.useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;
		var builder = ConfigurationBuilder.Instance(module);

		List<InAppPurchaseInfo> productList = MonoSingleton<InAppPurchaseTableMgr>.instance.GetAllInAppPurchaseList();
		CLog.Log("ProductItemCount : " + productList.Count);
		// A row is skipped only when its AOSProductId equals the last one added, so duplicates
		// must be adjacent to be dropped. For example, ids A, A, B register A and B.
		string lastAosProductId = string.Empty;
		foreach(InAppPurchaseInfo item in productList)
		{
			CLog.Log("Add ProcductItem Id : " + item.Id);

			//20110790 옵션데이터테이블 PC3- 3개 2개 가격 달라서 3개만 구매 가능한 현상 수정
			if (lastAosProductId.Equals(item.AOSProductId))
			{
				continue;
			}

			// The Unity product id is the table Id as text, mapped to separate Google Play and App
			// Store ids. OnInitialized relies on this Id to find rows again.
			builder.AddProduct(item.Id.ToString(), ProductType.Consumable, new IDs
			{
				{item.AOSProductId, GooglePlay.Name},
				{item.IOSProductId, AppleAppStore.Name},
			});

			lastAosProductId = item.AOSProductId;
		}

		// iap 구매 영수증 인증
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		
		// Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	// iap 구매를 실행함
	public void PurchaseProduct(string productId)
	{
		// m_IAP_PayLoad is passed as the developer payload. productId must be a table Id string
		// registered in StartIAPHelper.
		m_Controller.InitiatePurchase(productId,MonoSingleton<PlayerData>.instance.m_IAP_PayLoad);
	}
}
