// Stand-in for OpenIAB's OnePF.Options (OpenIAB in-app billing plug-in): the settings passed to
// OpenIAB.init; the stand-in reads none.
namespace OnePF
{
    public class Options
    {
    }
}
