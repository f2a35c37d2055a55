// Stands in for the billing plug-in PurchaseManagerPQ: knows its products; nothing is paid unless a test says so.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseManagerPQ {
	public delegate void OnSuccessInit();
	public delegate void OnFailedInit(string error);
	public delegate void OnSuccessGetProduct(List<ProductInfo> info);
	public delegate void OnFailedGetProduct(string error);
	public delegate void OnSuccessGetPurchasedList(List<PurchaseInfo> info);
	public delegate void OnFailedGetPurchasedList(string error);
	public delegate void OnSuccessPurchase(PurchaseInfo purchase);
	public delegate void OnFailedPurchase(string error, int response);
	public delegate void OnSuccessConsume(PurchaseInfo purchase);
	public delegate void OnFailedConsume(string error);

	// The store's side: the products paid for (empty unless a test adds one) and their prices.
	public static readonly HashSet<string> paidProducts = new HashSet<string>();
	public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

	readonly string[] productKeys;
	readonly GameObject answer;

	// The store answers on a later frame, once the caller holds this manager.
	public PurchaseManagerPQ(string licenseKey, string[] productKeys, OnSuccessInit onSuccess, OnFailedInit onFailed) {
		this.productKeys = productKeys;
		answer = new GameObject("PurchaseManagerPQ");
		answer.AddComponent<Answer>().action = () => onSuccess();
	}

	// With no keys, all the products are listed.
	public void GetProduct(string[] keys, OnSuccessGetProduct onSuccess, OnFailedGetProduct onFailed) {
		List<ProductInfo> products = new List<ProductInfo>();
		foreach (string key in productKeys) {
			if (keys.Length == 0 || Array.IndexOf(keys, key) >= 0) {
				string price;
				prices.TryGetValue(key, out price);
				products.Add(new ProductInfo { productID = key, title = key, price = price ?? "", description = "" });
			}
		}
		onSuccess(products);
	}

	public void GetPurchasedProductList(OnSuccessGetPurchasedList onSuccess, OnFailedGetPurchasedList onFailed) {
		List<PurchaseInfo> purchases = new List<PurchaseInfo>();
		foreach (string key in productKeys) {
			if (paidProducts.Contains(key)) {
				purchases.Add(new PurchaseInfo { productID = key });
			}
		}
		onSuccess(purchases);
	}

	// 1 is the store's "user canceled" response.
	public void PurchaseProduct(string productID, OnSuccessPurchase onSuccess, OnFailedPurchase onFailed) {
		if (paidProducts.Contains(productID)) {
			onSuccess(new PurchaseInfo { productID = productID });
		} else {
			onFailed("not paid: " + productID, 1);
		}
	}

	public void ConsumeProduct(string productID, OnSuccessConsume onSuccess, OnFailedConsume onFailed) {
		if (paidProducts.Remove(productID)) {
			onSuccess(new PurchaseInfo { productID = productID });
		} else {
			onFailed("not owned: " + productID);
		}
	}

	public void Dispose() {
		UnityEngine.Object.Destroy(answer);
	}

	class Answer : MonoBehaviour {
		public Action action;

		void Start() {
			action();
			Destroy(gameObject);
		}
	}
}
