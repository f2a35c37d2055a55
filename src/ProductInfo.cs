/*
 * Plain holder for a store product's ID, title, price and description.
 */
using UnityEngine;


public class ProductInfo{
    public string productID;

    public string title;
    public string price;
    public string description;
}
