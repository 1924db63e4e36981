// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Revision (the fields of a work item at one revision).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class Revision
    {
        private readonly FieldCollection m_Fields;

        internal Revision(FieldCollection fields)
        {
            m_Fields = fields;
        }

        public FieldCollection Fields
        {
            get { return m_Fields; }
        }
    }
}
