/*
 * Create returns a WixProductInfo from a suite root path and setup product info.
 */
namespace RaltaZa.Blocks.Setups
{
    public interface ICreateWixProductInfo
    {
        WixProductInfo Create(string suiteRootPath, SetupProductInfo setupProductInfo);
    }
}
