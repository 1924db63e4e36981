// Stand-in for a TeamCity server's REST API (/app/rest/..., also under /httpAuth): lists and items by locator, build pin and tags, build artifacts, the build queue (on given changes), action.html?add2Queue, ajax.html?changeAgentStatus,
// build configurations created in a project, attached to a template and given parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TeamCityServer
{
    internal class RestHandler
    {
        private static readonly Dictionary<string, string> m_ItemNames = new Dictionary<string, string>
        {
            { "builds", "build" }, { "buildQueue", "build" }, { "agents", "agent" }, { "buildTypes", "buildType" },
            { "projects", "project" }, { "users", "user" }, { "changes", "change" }, { "testOccurrences", "testOccurrence" },
            { "investigations", "investigation" }
        };

        private readonly TeamCityState m_State;

        public RestHandler(TeamCityState state)
        {
            m_State = state;
        }

        public Reply Handle(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath;
            path = path.StartsWith("/httpAuth/") ? path.Substring(9) : path;
            if (path == "/action.html" && request.QueryString["add2Queue"] != null)
            {
                return Queue(request.QueryString["add2Queue"], request.QueryString["agentId"]);
            }

            if (path == "/ajax.html" && request.QueryString["changeAgentStatus"] != null)
            {
                return ChangeAgentStatus(request.QueryString);
            }

            var parts = path.StartsWith("/app/rest/") ? path.Substring(10).Split('/').Select(Uri.UnescapeDataString).ToArray() : new string[0];
            if (parts.Length == 0 || !m_ItemNames.ContainsKey(parts[0]))
            {
                // Any other REST path answers 404 here, although TeamCity serves many more, for
                // example /app/rest/server or /app/rest/vcs-roots.
                return new Reply(404, "Unknown path " + path);
            }

            var collection = parts[0];
            var items = m_State.Load(collection);
            if (parts.Length == 1)
            {
                return List(request, collection, items, body);
            }

            var matches = TeamCityState.Select(items, parts[1]);
            if (matches.Count == 0)
            {
                return new Reply(404, string.Format("No {0} found by locator '{1}'", m_ItemNames[collection], parts[1]));
            }

            if (parts.Length == 2)
            {
                return Item(request.HttpMethod, collection, items, matches);
            }

            var result = Sub(request, collection, matches[0], parts.Skip(2).ToArray(), body);
            m_State.Save(collection, items);
            return result;
        }

        private Reply List(HttpListenerRequest request, string collection, JArray items, string body)
        {
            if (request.HttpMethod == "POST" && collection == "buildQueue")
            {
                var posted = JObject.Parse(body);
                // Only the build type, agent and last changes of the posted build are read; other
                // fields such as branchName, properties or comment are ignored, unlike TeamCity.
                return Queue((string)posted.SelectToken("buildType.id"), (string)posted.SelectToken("agent.id"), posted.SelectToken("lastChanges.change"));
            }

            var newestFirst = collection == "builds" ? new JArray(items.OrderByDescending(b => (long?)b["id"] ?? 0)) : items;
            var ordered = TeamCityState.Select(newestFirst, request.QueryString["locator"]);
            return Json(new JObject { ["count"] = ordered.Count, [m_ItemNames[collection]] = new JArray(ordered.Select(i => Expand(collection, i))) });
        }

        private Reply Item(string method, string collection, JArray items, List<JObject> matches)
        {
            if (method == "DELETE")
            {
                matches.ForEach(m => m.Remove());
                m_State.Save(collection, items);
                return new Reply(204, "");
            }

            return Json(Expand(collection, matches[0]));
        }

        private Reply Sub(HttpListenerRequest request, string collection, JObject item, string[] path, string body)
        {
            var name = path[0];
            if (name == "pin")
            {
                if (request.HttpMethod != "GET")
                {
                    // The body, which TeamCity keeps as the pin comment, is ignored here, and any
                    // method other than GET and PUT unpins.
                    item["pinned"] = request.HttpMethod == "PUT";
                    return new Reply(204, "");
                }

                return new Reply(200, ((bool?)item["pinned"] ?? false) ? "true" : "false");
            }

            if (name == "tags")
            {
                if (request.HttpMethod == "PUT" || request.HttpMethod == "POST")
                {
                    var given = XDocument.Parse(body).Root.Elements("tag").Select(t => (string)t.Attribute("name") ?? t.Value);
                    var kept = request.HttpMethod == "POST" && item["tags"] != null ? item["tags"].Values<string>() : new string[0];
                    item["tags"] = new JArray(kept.Concat(given).Distinct());
                }

                var tags = item["tags"] == null ? new string[0] : item["tags"].Values<string>().ToArray();
                return new Reply(200, new XElement("tags", new XAttribute("count", tags.Length),
                    tags.Select(t => new XElement("tag", new XAttribute("name", t)))).ToString(), "application/xml");
            }

            if (collection == "projects" && name == "buildTypes")
            {
                return request.HttpMethod == "POST" ? CreateBuildType(request, item, body)
                    : path.Length == 1 ? List(request, "buildTypes", new JArray(BuildTypesOf(item)), body)
                    : Found("buildType", path[1], TeamCityState.Select(new JArray(BuildTypesOf(item)), path[1]));
            }

            if (collection == "buildTypes" && request.HttpMethod == "PUT" && (name == "template" || (name == "parameters" && path.Length == 2)))
            {
                return name == "template" ? AttachTemplate(item, body) : SetParameter(item, path[1], body);
            }

            if (collection == "builds" && name == "artifacts" && path.Length == 3 && path[1] == "files")
            {
                var file = Path.Combine(m_State.Folder, "artifacts", (string)item["id"], path[2]);
                return File.Exists(file) ? new Reply(200, File.ReadAllBytes(file)) : new Reply(404, "No artifact '" + path[2] + "' in build " + item["id"]);
            }

            // A field of the item comes back as JSON, whereas TeamCity answers such field paths,
            // for example .../status, as plain text.
            return item[name] == null ? new Reply(404, "No " + name) : Json(item[name]);
        }

        private Reply ChangeAgentStatus(System.Collections.Specialized.NameValueCollection query)
        {
            var agents = m_State.Load("agents");
            var matches = TeamCityState.Select(agents, "id:" + query["agentId"]);
            if (matches.Count == 0)
            {
                return new Reply(404, "No agent can be found by id '" + query["agentId"] + "'");
            }

            matches[0]["enabled"] = query["status"] == "true";
            matches[0]["enabledInfo"] = new JObject { ["comment"] = query["comment"], ["restoreStatusAfterMinutes"] = query["restoreStatusAfterMinutes"] };
            m_State.Save("agents", agents);
            return new Reply(200, "OK");
        }

        private Reply CreateBuildType(HttpListenerRequest request, JObject project, string name)
        {
            var id = (string)project["id"] + "_" + new string(name.Where(char.IsLetterOrDigit).ToArray());
            var buildTypes = m_State.Load("buildTypes");
            if (TeamCityState.Select(buildTypes, "id:" + id).Count > 0)
            {
                return new Reply(400, "Build configuration with id '" + id + "' already exists");
            }

            var created = new JObject
            {
                ["id"] = id, ["name"] = name, ["projectId"] = project["id"],
                ["webUrl"] = request.Url.GetLeftPart(UriPartial.Authority) + "/viewType.html?buildTypeId=" + id
            };
            buildTypes.Add(created);
            m_State.Save("buildTypes", buildTypes);
            return Json(created);
        }

        private Reply AttachTemplate(JObject buildType, string templateId)
        {
            var templates = TeamCityState.Select(m_State.Load("buildTypes"), "id:" + templateId);
            if (templates.Count == 0)
            {
                return new Reply(404, "No build type nor template is found by id '" + templateId + "'");
            }

            buildType["template"] = new JObject { ["id"] = templateId };
            return Json(buildType["template"]);
        }

        private static Reply SetParameter(JObject buildType, string name, string value)
        {
            var properties = (JArray)(buildType.SelectToken("parameters.property") ?? (buildType["parameters"] = new JObject { ["property"] = new JArray() })["property"]);
            properties.OfType<JObject>().Where(p => (string)p["name"] == name).ToList().ForEach(p => p.Remove());
            properties.Add(new JObject { ["name"] = name, ["value"] = value });
            return new Reply(200, value);
        }

        private static Reply Found(string itemName, string locator, List<JObject> matches)
        {
            return matches.Count == 0 ? new Reply(404, string.Format("No {0} found by locator '{1}'", itemName, locator)) : Json(matches[0]);
        }

        private Reply Queue(string buildTypeId, string agentId, JToken changes = null)
        {
            if (TeamCityState.Select(m_State.Load("buildTypes"), "id:" + buildTypeId).Count == 0)
            {
                return new Reply(404, "No build type nor template is found by id '" + buildTypeId + "'");
            }

            var agents = agentId == null ? null : TeamCityState.Select(m_State.Load("agents"), "id:" + agentId);
            if (agents != null && agents.Count == 0)
            {
                return new Reply(404, "No agent can be found by id '" + agentId + "'");
            }

            var lastChanges = new JArray();
            foreach (var locator in changes == null ? new string[0] : changes.Select(c => (string)c["locator"] ?? "id:" + c["id"]))
            {
                var known = TeamCityState.Select(m_State.Load("changes"), locator);
                if (known.Count == 0)
                {
                    return new Reply(404, "No change found by locator '" + locator + "'");
                }

                lastChanges.Add(known[0]);
            }

            var queue = m_State.Load("buildQueue");
            var queued = new JObject
            {
                ["id"] = m_State.NextId(), ["buildTypeId"] = buildTypeId, ["state"] = "queued",
                ["queuedDate"] = DateTime.Now.ToString("yyyyMMdd'T'HHmmsszzz").Replace(":", "")
            };
            if (agents != null)
            {
                queued["agent"] = agents[0];
            }

            if (lastChanges.Count > 0)
            {
                queued["lastChanges"] = new JObject { ["count"] = lastChanges.Count, ["change"] = lastChanges };
            }

            queue.Add(queued);
            m_State.Save("buildQueue", queue);
            return Json(Expand("buildQueue", queued));
        }

        private JToken Expand(string collection, JObject item)
        {
            var copy = (JObject)item.DeepClone();
            copy.Remove("password");
            if (item["buildTypeId"] != null && item["buildType"] == null)
            {
                copy["buildType"] = new JObject { ["id"] = item["buildTypeId"] };
            }

            if (collection == "projects" && item["buildTypes"] == null)
            {
                var buildTypes = BuildTypesOf(item);
                copy["buildTypes"] = new JObject { ["count"] = buildTypes.Count, ["buildType"] = new JArray(buildTypes) };
            }

            return copy;
        }

        private List<JObject> BuildTypesOf(JObject project)
        {
            return TeamCityState.Select(m_State.Load("buildTypes"), "projectId:" + (string)project["id"]);
        }

        /// <summary>
        /// Replies are JSON whatever the Accept header asks for, whereas TeamCity's REST API
        /// answers in XML unless JSON is requested.
        /// </summary>
        private static Reply Json(JToken token)
        {
            return new Reply(200, token.ToString(Formatting.None), "application/json");
        }
    }
}
