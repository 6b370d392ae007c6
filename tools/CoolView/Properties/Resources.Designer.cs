namespace CoolView.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static Bitmap download
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("download", resourceCulture);
            }
        }

        internal static Bitmap font
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("font", resourceCulture);
            }
        }

        internal static Bitmap green
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("green", resourceCulture);
            }
        }

        internal static Bitmap Load
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Load", resourceCulture);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap red
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("red", resourceCulture);
            }
        }

        internal static Bitmap redo
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("redo", resourceCulture);
            }
        }

        internal static Bitmap Refresh
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Refresh", resourceCulture);
            }
        }

        internal static Bitmap Save
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Save", resourceCulture);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("CoolView.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        internal static Bitmap undo
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("undo", resourceCulture);
            }
        }

        internal static Bitmap upload
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("upload", resourceCulture);
            }
        }

        internal static Bitmap yellow
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("yellow", resourceCulture);
            }
        }
    }
}
