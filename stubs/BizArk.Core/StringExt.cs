// Stand-in for BizArk.Core's string extensions: the namespace is imported, nothing in it is called.
namespace BizArk.Core.Extensions.StringExt
{
    public static class StringExt
    {
    }
}
