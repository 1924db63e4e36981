/*
 * Serializable record of one reported application setting: its source repository, key, default
 * value as text, description and visibility.
 */
using System;
using ValraLor.Infrastructure.Common;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    [Serializable]
    class AppSettingDescription
    {
        public string RepositoryName { get; set; }
        public string Key { get; set; }
        public string DefaultValue { get; set; }
        public string Description { get; set; }
        public AppSettingVisibility Visibility { get; set; }
    }
}
