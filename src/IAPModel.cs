public enum IAPItem {
	DiamondsSmall,
	DiamondsLarge
}

public enum PayerStatus {
	NonPayer,
	Whale
}

public enum PurchaseType {
	IAP,
	Shop
}

public class IAPModel : Singleton<IAPModel> {
	public PayerStatus payerStatus = PayerStatus.NonPayer;

	/// <summary>
	/// The store's price; with no store, the default price.
	/// </summary>
	public float GetIAPPrice(IAPItem iItem) {
		return GetDefaultIAPPriceInUSD(iItem);
	}

	public static float GetDefaultIAPPriceInUSD(IAPItem iItem) {
		return iItem == IAPItem.DiamondsLarge ? 4.99f : 0.99f;
	}
}
