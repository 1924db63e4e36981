/*
 * Controls a configuration service: starts it if needed with a bool result, exposes its host API
 * address, opens a product's page and kills it.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Config2
{
    public interface IConfig2Helper
    {
        bool RunServiceIfNeeded();
        string ConfigHostApiAddress { get; }
        void OpenConfigPage(ProductId productId);
        void KillService();
    }
}
