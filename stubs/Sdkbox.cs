// Stand-in for the billing plug-in (Sdkbox IAP). No store is reached and the store answers unpaid:
// a purchase fails and a restore restores nothing, unless a test's own call has marked a product paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sdkbox
{
    public class Product
    {
        public string name, price;
        /// <summary>Set only by a test's own call; nothing in the game or the player sets it.</summary>
        public bool paid;
    }

    public class IAP : MonoBehaviour
    {
        public List<Product> products = new List<Product>();
        public Action<bool> onInitialized;
        public Action<Product> onSuccess, onCanceled, onRestored;
        public Action<Product, string> onFailure;
        public Action<Product[]> onProductRequestSuccess;
        public Action<string> onProductRequestFailure, onRestoreComplete;

        void Start() => onInitialized?.Invoke(true);

        public void getProducts() => onProductRequestSuccess?.Invoke(products.ToArray());
        public void refresh() => getProducts();

        public void BuyProduct(string name)
        {
            var p = products.FirstOrDefault(x => x.name == name);
            if (p == null) onFailure?.Invoke(new Product { name = name }, "unknown product");
            else if (p.paid) onSuccess?.Invoke(p);
            else onFailure?.Invoke(p, "payment declined");
        }

        public void restore()
        {
            foreach (var p in products.Where(x => x.paid)) onRestored?.Invoke(p);
            onRestoreComplete?.Invoke("restore complete");
        }
    }
}
