// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Hyperlink (a link to a web address).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class Hyperlink : Link
    {
        public Hyperlink(string location)
        {
            Location = location;
        }

        public string Location { get; set; }
    }
}
