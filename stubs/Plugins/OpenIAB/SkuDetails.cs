// Stand-in for OpenIAB's OnePF.SkuDetails (OpenIAB in-app billing plug-in): a product's details.
namespace OnePF
{
    public class SkuDetails
    {
        public string Sku { get; set; }
    }
}
