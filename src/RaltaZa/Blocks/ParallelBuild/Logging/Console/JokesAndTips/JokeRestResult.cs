/*
 * Maps the joke service's JSON. The top-level "value" key holds a nested object whose "joke", "id"
 * and "categories" keys fill JokeRestResultValue. DataMember lets the serializer set these
 * internal properties.
 */
using System.Runtime.Serialization;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    [DataContract]
    internal class JokeRestResult
    {
        [DataMember(Name = "type")]
        internal string Type { get; set; }

        [DataMember(Name = "value")]
        internal JokeRestResultValue Value { get; set; }
    }

    [DataContract]
    public class JokeRestResultValue
    {
        [DataMember(Name = "id")]
        internal int Id { get; set; }

        [DataMember(Name = "joke")]
        internal string Joke { get; set; }

        [DataMember(Name = "categories")]
        internal string[] Categories { get; set; }
    }
}
