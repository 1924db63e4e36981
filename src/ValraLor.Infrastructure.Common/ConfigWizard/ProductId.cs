/*
 * Members take implicit values from 0 (TorlatoServer) to 15 (WcfInstallerMq) in order. Inserting a
 * member shifts every later value.
 */
namespace ValraLor.Infrastructure.Common.ConfigWizard
{
    public enum ProductId
    {
        TorlatoServer,
        Runtime,
        Znavot,
        Portal,
        Runner,
        Monitor,
        DriverBuilder,
        ExecutionServer,
        Frost,
        IStream,
        KnowledgeBase,
        KnowledgeWeb,
        QsConfig,
        ResourceManager,
        StudioWeb,
        WcfInstallerMq
    }
}
