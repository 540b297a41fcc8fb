// Stand-in for OpenIAB's OnePF.Purchase (OpenIAB in-app billing plug-in): the sku and state of a
// purchase.
namespace OnePF
{
    public class Purchase
    {
        public enum ePurchaseState
        {
            Purchased
        }

        public string Sku { get; set; }
        public ePurchaseState purchaseState { get; set; }
    }
}
