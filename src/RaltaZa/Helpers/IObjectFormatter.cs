/*
 * Formats any object into a string; the @ prefix lets the keyword serve as a name.
 */
namespace RaltaZa.Helpers
{
    public interface IObjectFormatter
    {
        string Format(object @object);
    }
}
