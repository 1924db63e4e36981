/*
 * Target for the tips service's JSON. Without DataContract attributes, the serializer binds the
 * public properties by their names, Success and Tip.
 */
using System;
using System.Runtime.Serialization.Json;
using RaltaZa.Helpers.RestApi;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public class ResharperTip
    {
        public bool Success { get; set; }
        public string Tip { get; set; }

        public override string ToString()
        {
            return $"Tip: {Tip}";
        }
    }
}
