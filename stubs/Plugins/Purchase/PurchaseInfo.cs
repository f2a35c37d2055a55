// Stands in for the billing plug-in's PurchaseInfo: one product that was paid for.
public class PurchaseInfo {
	public string productID;
}
