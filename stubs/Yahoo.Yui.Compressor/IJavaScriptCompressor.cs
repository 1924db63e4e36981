// Stand-in for Yahoo.Yui.Compressor's IJavaScriptCompressor: minifies a JavaScript source.
namespace Yahoo.Yui.Compressor
{
    public interface IJavaScriptCompressor
    {
        string Compress(string source);
    }
}
