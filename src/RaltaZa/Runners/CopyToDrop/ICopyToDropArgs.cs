/*
 * Build settings plus the product ids and brand to copy and an alternate drop root.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.CopyToDrop
{
    public interface ICopyToDropArgs : IBuildInfo
    {
        ProductId[] ProductIds { get; }
        BrandName BrandName { get; }
        string AlternateDropRoot { get; }
    }
}
