// Stand-in for the product's Visual Studio custom tool LangCodeGenerator.dll, which is not here. PrepareDevEnv registers it
// with "regasm /codebase" and LangGeneratorCustomToolRegistryTemplate.reg (the generator "LangCodeGenerator", "Language code
// generator", of C# projects, by its CodeBase): a COM-visible class of that name. No code is generated here.
using System.Runtime.InteropServices;

namespace LangCodeGenerator
{
    [ComVisible(true)]
    [Guid("5A4C3E7B-2D19-4F8A-9C61-0B7E3D2A1F48")]
    [ProgId("LangCodeGenerator")]
    public class LangCodeGenerator
    {
    }
}
