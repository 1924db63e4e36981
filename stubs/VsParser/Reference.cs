// Stand-in for VsParser's Reference: a Reference or ProjectReference item of a project file.
namespace VsParser.Project
{
    public class Reference
    {
        public Reference(string include)
        {
            Include = include;
        }

        public string Include { get; private set; }
    }
}
