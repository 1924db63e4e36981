// Stand-in for Microsoft.TeamFoundation.Client: the identity service behind IIdentityManagementService; identities are read from identities.xml in the state folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.Framework.Common;

namespace Microsoft.TeamFoundation.Framework.Client
{
    // identities.xml: <Identities><Identity accountName="DOMAIN\user" displayName="Name"><Property name="Mail" value="a@b"/></Identity></Identities>
    internal class IdentityManagementService : IIdentityManagementService
    {
        internal const string FileName = "identities.xml";

        /// <summary>
        /// The collection is ignored; every instance reads the same identities.xml under
        /// TfsStandInRoot.
        /// </summary>
        public IdentityManagementService(TfsTeamProjectCollection collection)
        {
        }

        /// <summary>
        /// queryMembership and readOptions are ignored, and no members or memberships are filled
        /// in. In the TFS client, MembershipQuery decides whether direct or expanded membership is
        /// read.
        /// </summary>
        public TeamFoundationIdentity ReadIdentity(IdentitySearchFactor factor, string factorValue, MembershipQuery queryMembership, ReadIdentityOptions readOptions)
        {
            Func<XElement, bool> match;
            switch (factor)
            {
                case IdentitySearchFactor.AccountName:
                    match = e => SameAccount((string)e.Attribute("accountName"), factorValue);
                    break;
                case IdentitySearchFactor.DisplayName:
                    match = e => string.Equals((string)e.Attribute("displayName"), factorValue, StringComparison.OrdinalIgnoreCase);
                    break;
                case IdentitySearchFactor.MailAddress:
                    match = e => e.Elements("Property").Any(p => (string)p.Attribute("name") == "Mail"
                        && string.Equals((string)p.Attribute("value"), factorValue, StringComparison.OrdinalIgnoreCase));
                    break;
                default:
                    throw new NotSupportedException("TFS stand-in: ReadIdentity by " + factor + " is not supported by the stand-in");
            }
            var element = LoadIdentities().FirstOrDefault(match);
            return element == null ? null : ToIdentity(element);
        }

        // Display name recorded for an account, or the account itself when identities.xml does not know it.
        internal static string FindDisplayName(string accountName)
        {
            var element = LoadIdentities().FirstOrDefault(e => SameAccount((string)e.Attribute("accountName"), accountName));
            return element == null ? accountName : (string)element.Attribute("displayName");
        }

        private static IEnumerable<XElement> LoadIdentities()
        {
            var path = TfsStandInRoot.Combine(FileName);
            if (!File.Exists(path))
            {
                return Enumerable.Empty<XElement>();
            }
            return XDocument.Load(path).Root.Elements("Identity").ToList();
        }

        private static bool SameAccount(string accountName, string value)
        {
            if (accountName == null || value == null)
            {
                return false;
            }
            if (string.Equals(accountName, value, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return !value.Contains("\\")
                && string.Equals(accountName.Split('\\').Last(), value, StringComparison.OrdinalIgnoreCase);
        }

        private static TeamFoundationIdentity ToIdentity(XElement element)
        {
            var properties = element.Elements("Property")
                .ToDictionary(p => (string)p.Attribute("name"), p => (object)(string)p.Attribute("value"));
            return new TeamFoundationIdentity((string)element.Attribute("accountName"), (string)element.Attribute("displayName"), properties);
        }
    }
}
