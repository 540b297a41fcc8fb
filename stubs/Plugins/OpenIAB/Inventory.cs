// Stand-in for OpenIAB's OnePF.Inventory (OpenIAB in-app billing plug-in): the purchases and
// product details a query found; nothing is ever bought, so it stays empty.
using System.Collections.Generic;
using System.Linq;

namespace OnePF
{
    public class Inventory
    {
        private readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
        private readonly Dictionary<string, SkuDetails> skuDetails = new Dictionary<string, SkuDetails>();

        public List<Purchase> GetAllPurchases()
        {
            return purchases.Values.ToList();
        }

        public SkuDetails GetSkuDetails(string sku)
        {
            SkuDetails details;
            skuDetails.TryGetValue(sku, out details);
            return details;
        }
    }
}
