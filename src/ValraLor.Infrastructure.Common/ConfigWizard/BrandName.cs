namespace ValraLor.Infrastructure.Common.ConfigWizard
{
    /// <summary>
    /// The brands a product is built and shipped under. <see cref="None"/> (the default) means "no brand".
    /// ValraLor and Valralor are two spellings of the same brand (the same value).
    /// </summary>
    public enum BrandName
    {
        None = 0,
        CloudShell = 1,
        False = 2,
        ValraLor = 3,
        Valralor = ValraLor
    }
}
