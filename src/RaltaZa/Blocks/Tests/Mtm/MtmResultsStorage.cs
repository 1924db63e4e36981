/*
 * Declares an empty MtmResultsStorage class and MtmTrxData, a plain property bag that pairs a
 * results file's raw bytes with identifying values such as version, root, agent and user.
 */
namespace RaltaZa.Blocks.Tests.Mtm
{
    public class MtmResultsStorage
    {
    }

    public class MtmTrxData
    {
        public string BuildConfigurationId { get; set; }

        public string Version { get; set; }

        public string TfsRoot { get; set; }

        public byte[] Data { get; set; }

        public long UpdateDate { get; set; }

        public string AgentName { get; set; }

        public string UserName { get; set; }
    }
}
