// Stand-in for OpenIAB's OnePF.SkuDetails (OpenIAB in-app billing plug-in): a product's details
// (the game reads none).
namespace OnePF
{
    public class SkuDetails { }
}
