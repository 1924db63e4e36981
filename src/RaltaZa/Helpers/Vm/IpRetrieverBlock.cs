/*
 * Pulls the first dotted address that follows "IP : " in script output.
 */
using System.Text.RegularExpressions;

namespace RaltaZa.Helpers.Vm
{
    public class IpRetrieverBlock : IIpRetriever
    {
        public string ExtractIp(string processOutput)
        {
            Match result = Regex.Match(processOutput, @"IP : (\d+\.\d+\.\d+\.\d+)");
            string ipAndDescription = result.ToString();

            Match matchIp = Regex.Match(ipAndDescription, @"(\d+\.\d+\.\d+\.\d+)");
            return matchIp.ToString();
        }
    }
}
