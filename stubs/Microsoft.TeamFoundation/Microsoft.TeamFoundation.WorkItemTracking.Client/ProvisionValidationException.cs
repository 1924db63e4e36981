// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Microsoft.TeamFoundation.WorkItemTracking.Client.Provision.ProvisionValidationException.
using System;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client.Provision
{
    public class ProvisionValidationException : Exception
    {
        public ProvisionValidationException(string message)
            : base(message)
        {
        }
    }
}
