namespace ValraLor.Infrastructure.Common.Setup.Config
{
    /// <summary>
    /// The configuration a setup (MSI/MSP) build is prepared with. The files of this product use it
    /// only as the result type of ISetupConfigPreparer.PrepareSetupConfig, so it declares no members.
    /// </summary>
    public interface ISetupConfig
    {
    }
}
