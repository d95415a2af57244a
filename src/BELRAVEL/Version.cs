/*
 * Reports the product name, registry path and version text from Product, together with fixed
 * major, minor, revision, build and patch numbers, as a COM-creatable object.
 */
using System;
using System.Runtime.InteropServices;
using BELRAVEL.Security;
using Lannevia.Version;

namespace BELRAVEL {
    
    [Guid(CLSID)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("BELRAVEL.Version")]
    public class Version: IVersion {

        public const string CLSID = "B014BA84-384B-4b0a-BC1F-AB21DE674CB4";

        #region IVersion-Member

        public string RegistryPath => Product.RegistryBase;

        public string ProductName => Product.Name;
        
        public string VersionInfo => Product.Version;

        public int Major => 22;

        public int Minor => 4;

        public int Revision => 0;

        /// <summary>
        /// Build and Patch return the same number.
        /// </summary>
        public int Build => 1289;

        public int Patch => 1289;
        #endregion
    }
}
