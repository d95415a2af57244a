namespace DrabeTix.Extraction.Result.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DrabeTix.Extraction.Result.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Image_WrongAngle {
            get {
                return ResourceManager.GetString("Image_WrongAngle", resourceCulture);
            }
        }

        internal static string ImageException_Alloc {
            get {
                return ResourceManager.GetString("ImageException_Alloc", resourceCulture);
            }
        }

        internal static string ImageException_Compression {
            get {
                return ResourceManager.GetString("ImageException_Compression", resourceCulture);
            }
        }

        internal static string ImageException_Decompression {
            get {
                return ResourceManager.GetString("ImageException_Decompression", resourceCulture);
            }
        }

        internal static string ImageException_Illegal {
            get {
                return ResourceManager.GetString("ImageException_Illegal", resourceCulture);
            }
        }

        internal static string ImageException_Implement {
            get {
                return ResourceManager.GetString("ImageException_Implement", resourceCulture);
            }
        }

        internal static string ImageException_NoHandle {
            get {
                return ResourceManager.GetString("ImageException_NoHandle", resourceCulture);
            }
        }

        internal static string ImageException_NoPalette {
            get {
                return ResourceManager.GetString("ImageException_NoPalette", resourceCulture);
            }
        }

        internal static string ImageException_NotInitialized {
            get {
                return ResourceManager.GetString("ImageException_NotInitialized", resourceCulture);
            }
        }

        internal static string ImageException_Prefix {
            get {
                return ResourceManager.GetString("ImageException_Prefix", resourceCulture);
            }
        }

        internal static string ImageException_Range {
            get {
                return ResourceManager.GetString("ImageException_Range", resourceCulture);
            }
        }

        internal static string ImageException_Register {
            get {
                return ResourceManager.GetString("ImageException_Register", resourceCulture);
            }
        }

        internal static string ImageException_Section {
            get {
                return ResourceManager.GetString("ImageException_Section", resourceCulture);
            }
        }

        internal static string ImageException_Unknown {
            get {
                return ResourceManager.GetString("ImageException_Unknown", resourceCulture);
            }
        }

        internal static string ImageFileException_Alloc {
            get {
                return ResourceManager.GetString("ImageFileException_Alloc", resourceCulture);
            }
        }

        internal static string ImageFileException_AlreadyOpen {
            get {
                return ResourceManager.GetString("ImageFileException_AlreadyOpen", resourceCulture);
            }
        }

        internal static string ImageFileException_Buffer {
            get {
                return ResourceManager.GetString("ImageFileException_Buffer", resourceCulture);
            }
        }

        internal static string ImageFileException_DoubleBuffer {
            get {
                return ResourceManager.GetString("ImageFileException_DoubleBuffer", resourceCulture);
            }
        }

        internal static string ImageFileException_Format {
            get {
                return ResourceManager.GetString("ImageFileException_Format", resourceCulture);
            }
        }

        internal static string ImageFileException_Illegal {
            get {
                return ResourceManager.GetString("ImageFileException_Illegal", resourceCulture);
            }
        }

        internal static string ImageFileException_ImgData {
            get {
                return ResourceManager.GetString("ImageFileException_ImgData", resourceCulture);
            }
        }

        internal static string ImageFileException_Implement {
            get {
                return ResourceManager.GetString("ImageFileException_Implement", resourceCulture);
            }
        }

        internal static string ImageFileException_KeySize {
            get {
                return ResourceManager.GetString("ImageFileException_KeySize", resourceCulture);
            }
        }

        internal static string ImageFileException_Mode {
            get {
                return ResourceManager.GetString("ImageFileException_Mode", resourceCulture);
            }
        }

        internal static string ImageFileException_NoHandle {
            get {
                return ResourceManager.GetString("ImageFileException_NoHandle", resourceCulture);
            }
        }

        internal static string ImageFileException_NoImageData {
            get {
                return ResourceManager.GetString("ImageFileException_NoImageData", resourceCulture);
            }
        }

        internal static string ImageFileException_Open {
            get {
                return ResourceManager.GetString("ImageFileException_Open", resourceCulture);
            }
        }

        internal static string ImageFileException_Prefix {
            get {
                return ResourceManager.GetString("ImageFileException_Prefix", resourceCulture);
            }
        }

        internal static string ImageFileException_Read {
            get {
                return ResourceManager.GetString("ImageFileException_Read", resourceCulture);
            }
        }

        internal static string ImageFileException_Register {
            get {
                return ResourceManager.GetString("ImageFileException_Register", resourceCulture);
            }
        }

        internal static string ImageFileException_TagType {
            get {
                return ResourceManager.GetString("ImageFileException_TagType", resourceCulture);
            }
        }

        internal static string ImageFileException_TagValue {
            get {
                return ResourceManager.GetString("ImageFileException_TagValue", resourceCulture);
            }
        }

        internal static string ImageFileException_Unknown {
            get {
                return ResourceManager.GetString("ImageFileException_Unknown", resourceCulture);
            }
        }

        internal static string ImageFileException_Write {
            get {
                return ResourceManager.GetString("ImageFileException_Write", resourceCulture);
            }
        }
    }
}
