// Stand-in for the commercial skinning library that Normal's designer places on the main window.
// No registry serves it; this plain stand-in keeps the properties the program sets and draws
// nothing, so the windows keep the system look.
namespace Sunisoft.IrisSkin
{
    public class SkinEngine : System.ComponentModel.Component
    {
        public string SerialNumber { get; set; }
        public string SkinFile { get; set; }

        public SkinEngine(System.ComponentModel.Component owner)
        {
        }
    }
}
