// Stand-in for BizArk.Core's DefaultBoolean: a boolean that can be left at its default.
namespace BizArk.Core
{
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }
}
