/*
 * Drives in-app purchasing through PurchaseManagerPQ as a chain of callbacks. Start creates the
 * manager with the key and product IDs, and a successful init requests the product catalogue. A
 * successful catalogue fetch stores the catalogue and then requests past purchases, which are
 * stored as well. PurchaseProduct and RestoreProducts are the public entry points, while
 * GetProductInfo and GetPurchaseInfo read the stored lists. Log has an empty body, so every
 * message and every failure callback here has no visible effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseMgr : ManagerBase<PurchaseMgr>
{
	#region 課金処理初期化項目

	//Android 

	private string GooglePlayLisenceKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";


	//資産IDからproductIDを割り出して購読している場合は購入アイテムに追加する
	private string[] GooglePlayProductKey = new string[] { 
		"bike02",
		"bike03",
		"bike04",
		"bike05",
		"bike06",
		"bike07",
		"bike08",
		"bike09",
		"driver02",
		"driver03",
		"driver04",
		"driver05",
		"driver06",
		"driver07",
		"driver08",
		"driver09" };

	#endregion

	/// <summary>
	/// Null until Start runs, so any method that calls into it needs Start to have run first.
	/// </summary>
	private PurchaseManagerPQ purchaseManager;
	/// <summary>
	/// productList and purchasedList stay null until their fetch succeeds, and each later success
	/// replaces the whole list.
	/// </summary>
	private List<ProductInfo> productList;
	private List<PurchaseInfo> purchasedList;


	/// <summary>
	/// ゲーム開始処理
	/// </summary>
	protected override void Start()
	{
		Log("started init");
		purchaseManager = new PurchaseManagerPQ(GooglePlayLisenceKey, GooglePlayProductKey, OnSuccessInit, OnFailedInit);
	}



	private void Dispose()
	{
		purchaseManager.Dispose();
	}

	//課金処理の初期化成功コールバック
	private void OnSuccessInit()
	{
		// The catalogue request is made only from here, so a failed init leaves both lists null
		// and the getters return null.
		Log("課金可能");
		//商品一覧を取得したい場合.
		//productKeyのリストを渡さない場合は全ての商品が取得される
		purchaseManager.GetProduct(new string[]{
		}, 
			new PurchaseManagerPQ.OnSuccessGetProduct(OnSuccessGetProduct), new PurchaseManagerPQ.OnFailedGetProduct(OnFailedGetProduct));


	}

	//課金処理の初期化失敗コールバック
	private void OnFailedInit(string error)
	{
		Log("課金不可 : " + error);
	}

	//商品一覧取得成功コールバック
	private void OnSuccessGetProduct(List<ProductInfo> info)
	{
		Log("購入可能アイテム");
		foreach (var product in info)
		{
			Log("id:" + product.productID + " title:" + product.title + " price:" + product.price);
		}

		//購入ボタン(六角形)の作成
		InitPurchaseButtons(info);

		//過去に購入したアイテムを取得したい場合
		purchaseManager.GetPurchasedProductList(
			new PurchaseManagerPQ.OnSuccessGetPurchasedList(OnSuccessGetPurchasedList), new PurchaseManagerPQ.OnFailedGetPurchasedList(OnFailedGetPurchasedList));

	}

	//商品の一覧取得失敗コールバック
	private void OnFailedGetProduct(string err)
	{
		Log("商品一覧の取得失敗 " + err);

	}

	//アイテムの購入履歴取得成功コールバック
	private void OnSuccessGetPurchasedList(List<PurchaseInfo> info)
	{
		Log("購入済みアイテム");
		foreach (var purchase in info)
		{
			Log("id:" + purchase.productID);
		}

		//消費ボタンの作成
		InitConsumeButtons(info);

	}

	//購入履歴の取得失敗コールバック
	private void OnFailedGetPurchasedList(string err)
	{
		Log("購入済みアイテムの取得失敗");
	}





	//アイテム購入ボタンの設置
	private void InitPurchaseButtons(List<ProductInfo> info)
	{
		// Only stores the list; no buttons are created here.
		productList = info;
	}

	//アイテム消費ボタンの設置
	private void InitConsumeButtons(List<PurchaseInfo> info)
	{
		purchasedList = info;
	}
	//ボタンが押された時に呼ばれる
	public void PurchaseProduct(string productID)
	{
		// On success the purchased ID is handed to PlayerMgr.PurchasedBikeOrDriver. On failure
		// only the empty Log runs.
		purchaseManager.PurchaseProduct(productID, new PurchaseManagerPQ.OnSuccessPurchase(OnSuccessPurchase), new PurchaseManagerPQ.OnFailedPurchase((string error, int response) =>
		{
			//error
			Log("購入処理失敗 " + error + " " + response);

		}));

	}
	//購入成功コールバック
	private void OnSuccessPurchase(PurchaseInfo purchase)
	{
		Log("購入成功" + purchase.productID);
		//ここで購入報酬を付与してください

		SingletonMonoBehaviour<PlayerMgr>.Instance.PurchasedBikeOrDriver(purchase.productID);
	}

	//検証用 コードには使用しない
	//購入済み状態のアイテムをすべて消費状態にする
	private void ConsumeAllPurchasedProducts(List<PurchaseInfo> info)
	{
		// Issues one consume request per item, and the results reach only the empty Log.
		foreach (var item in info)
		{
			purchaseManager.ConsumeProduct(item.productID, new PurchaseManagerPQ.OnSuccessConsume((PurchaseInfo arg) =>
			{
				Log("消費アイテムの消費成功 " + arg.productID);

			}), new PurchaseManagerPQ.OnFailedConsume((string error) =>
			{
				Log("error" + error);
			}));
		}

	}


	//検証用 消費ボタンが押された時に呼ばれる
	private void OnPressedConsumeButton(string productID)
	{
		Log("消費アイテムの消費処理開始");
		purchaseManager.ConsumeProduct(productID, new PurchaseManagerPQ.OnSuccessConsume((PurchaseInfo arg) =>
		{
			Log("消費アイテムの消費成功 " + arg.productID);

		}), new PurchaseManagerPQ.OnFailedConsume((string error) =>
		{
			Log("error" + error);
		}));


	}

	public void RestoreProducts()
	{
		// Uses the same callbacks as the startup chain, so a success replaces purchasedList with
		// the fresh history.
		purchaseManager.GetPurchasedProductList(
			new PurchaseManagerPQ.OnSuccessGetPurchasedList(OnSuccessGetPurchasedList), new PurchaseManagerPQ.OnFailedGetPurchasedList(OnFailedGetPurchasedList));
	}

	private void Log(string str)
	{
	}

	/// <summary>
	/// A linear search that returns the first entry with an equal productID. It returns null while
	/// the catalogue is not loaded or when nothing matches.
	/// </summary>
	public ProductInfo GetProductInfo(string productID)
	{
		if (productList != null)
		{
			foreach (var product in productList)
			{
				if (product.productID == productID)
				{
					return product;
				}
			}
		}
		return null;

	}

	public PurchaseInfo GetPurchaseInfo(string productID)
	{
		if (purchasedList != null)
		{
			foreach (var product in purchasedList)
			{
				if (product.productID == productID)
				{
					return product;
				}
			}
		}
		return null;

	}
}
