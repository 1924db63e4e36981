// Stand-in for a TeamCity server's data: each collection (builds, buildQueue, agents, buildTypes, projects, users, ...) is a JSON array in <folder>/<collection>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TeamCityServer
{
    internal class TeamCityState
    {
        public TeamCityState(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public string Folder { get; private set; }

        public JArray Load(string collection)
        {
            var path = Path.Combine(Folder, collection + ".json");
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }

        public void Save(string collection, JArray items)
        {
            File.WriteAllText(Path.Combine(Folder, collection + ".json"), items.ToString(Formatting.Indented));
        }

        public string Authenticate(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
            var known = pair.Length == 2 && Load("users").OfType<JObject>().Any(u => (string)u["username"] == pair[0] && (string)u["password"] == pair[1]);
            return known ? pair[0] : null;
        }

        public long NextId()
        {
            return Load("builds").Concat(Load("buildQueue")).Select(b => (long?)b["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;
        }

        public static List<JObject> Select(JArray items, string locator)
        {
            var matches = items.OfType<JObject>().ToList();
            if (string.IsNullOrEmpty(locator))
            {
                return matches;
            }

            int start = 0, count = int.MaxValue;
            foreach (var dimension in Split(locator))
            {
                var colon = dimension.IndexOf(':');
                var name = colon < 0 ? "id" : dimension.Substring(0, colon);
                var value = colon < 0 ? dimension : dimension.Substring(colon + 1);
                if (name == "start" || name == "count")
                {
                    start = name == "start" ? int.Parse(value) : start;
                    count = name == "count" ? int.Parse(value) : count;
                }
                else
                {
                    // Any other dimension is matched against an item field of that name or name
                    // plus "Id", so for a non-empty value an unknown dimension just gives no match
                    // instead of the error TeamCity returns for unsupported dimensions.
                    matches = matches.Where(item => Matches(item, name, value)).ToList();
                }
            }

            return matches.Skip(start).Take(count).ToList();
        }

        private static bool Matches(JObject item, string name, string value)
        {
            var field = item.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            var nested = value.StartsWith("(") && value.EndsWith(")") ? value.Substring(1, value.Length - 2) : null;
            if (nested != null && (field == null || field.Value is JObject))
            {
                var inner = field != null ? (JObject)field.Value : new JObject { ["id"] = item[name + "Id"] };
                return Select(new JArray(inner), nested).Count == 1;
            }

            var text = field == null ? (string)item[name + "Id"] : field.Value.ToString(Formatting.None).Trim('"');
            return string.Equals(text, nested ?? value, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> Split(string locator)
        {
            int depth = 0, from = 0;
            for (var i = 0; i <= locator.Length; i++)
            {
                if (i == locator.Length || (locator[i] == ',' && depth == 0))
                {
                    yield return locator.Substring(from, i - from);
                    from = i + 1;
                }
                else
                {
                    depth += locator[i] == '(' ? 1 : locator[i] == ')' ? -1 : 0;
                }
            }
        }
    }
}
