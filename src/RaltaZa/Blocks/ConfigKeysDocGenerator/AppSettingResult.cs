/*
 * Serializable container that pairs message and warning text with an array of setting
 * descriptions.
 */
using System;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    [Serializable]
    class AppSettingResult
    {
        public string Messages { get; set; }
        public string Warnings { get; set; }
        public AppSettingDescription[] AppSettings { get; set; }
    }
}
