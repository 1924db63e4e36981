// Stand-in for BizArk.Core's ICmdLineObject.
namespace BizArk.Core.CmdLine
{
    public interface ICmdLineObject
    {
        void Initialize();
        bool IsValid();
        bool Help { get; }
        string GetHelpText(int maxWidth);
    }
}
