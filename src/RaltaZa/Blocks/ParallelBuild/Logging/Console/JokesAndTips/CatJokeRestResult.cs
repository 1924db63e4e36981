/*
 * Maps the facts service's JSON: the DataMember names bind the "success" and "facts" keys to these
 * internal properties.
 */
using System.Runtime.Serialization;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    [DataContract]
    public class CatJokeRestResult
    {
        [DataMember(Name = "success")]
        internal string Success { get; set; }

        [DataMember(Name = "facts")]
        internal string[] Facts { get; set; }
    }
}
