namespace DrabeTix.Runtime.Link.Connectors.SAP.Properties {
    // The rest of the Resources class of 065 (SAP.Link.Connector.SAP.cs), which holds its resource manager.
    internal partial class Resources {
        
        internal static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Check {
            get {
                return ResourceManager.GetString("Check", resourceCulture);
            }
        }
        
        internal static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        internal static string ConnectionIsOk {
            get {
                return ResourceManager.GetString("ConnectionIsOk", resourceCulture);
            }
        }
        
        internal static string ConnectionString {
            get {
                return ResourceManager.GetString("ConnectionString", resourceCulture);
            }
        }
        
        internal static string ConnectionString_Capital {
            get {
                return ResourceManager.GetString("ConnectionString_Capital", resourceCulture);
            }
        }
        
        internal static string ConnectionStringIsHidden {
            get {
                return ResourceManager.GetString("ConnectionStringIsHidden", resourceCulture);
            }
        }
        
        internal static string LogonCaption {
            get {
                return ResourceManager.GetString("LogonCaption", resourceCulture);
            }
        }
        
        internal static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        internal static string NoSystemSelected {
            get {
                return ResourceManager.GetString("NoSystemSelected", resourceCulture);
            }
        }
        
        internal static string PasswordEmpty {
            get {
                return ResourceManager.GetString("PasswordEmpty", resourceCulture);
            }
        }
        
        internal static string PleaseRetypeThePassword {
            get {
                return ResourceManager.GetString("PleaseRetypeThePassword", resourceCulture);
            }
        }
        
        internal static string SelectTheConnectionInformationSource {
            get {
                return ResourceManager.GetString("SelectTheConnectionInformationSource", resourceCulture);
            }
        }
        
        internal static string ShowConnectionStringWithPasswordNotHidden {
            get {
                return ResourceManager.GetString("ShowConnectionStringWithPasswordNotHidden", resourceCulture);
            }
        }
        
        internal static string TicketIssuerUrlEmpty {
            get {
                return ResourceManager.GetString("TicketIssuerUrlEmpty", resourceCulture);
            }
        }
        
        internal static string UnableToBeautifySNCMode {
            get {
                return ResourceManager.GetString("UnableToBeautifySNCMode", resourceCulture);
            }
        }
        
        internal static string UnableToBuildSystemName {
            get {
                return ResourceManager.GetString("UnableToBuildSystemName", resourceCulture);
            }
        }
        
        internal static string UnableToDecryptPassword {
            get {
                return ResourceManager.GetString("UnableToDecryptPassword", resourceCulture);
            }
        }
        
        internal static string UnableToEncryptPassword {
            get {
                return ResourceManager.GetString("UnableToEncryptPassword", resourceCulture);
            }
        }
        
        internal static string UnableToGetPassword {
            get {
                return ResourceManager.GetString("UnableToGetPassword", resourceCulture);
            }
        }
        
        internal static string UnableToGetPasswordFromConnectionString {
            get {
                return ResourceManager.GetString("UnableToGetPasswordFromConnectionString", resourceCulture);
            }
        }
        
        internal static string UnableToGetSAPConnectorDestinationFromConnectionString {
            get {
                return ResourceManager.GetString("UnableToGetSAPConnectorDestinationFromConnectionString", resourceCulture);
            }
        }
        
        internal static string UnableToGetUserName {
            get {
                return ResourceManager.GetString("UnableToGetUserName", resourceCulture);
            }
        }
        
        internal static string UnableToHidePassword {
            get {
                return ResourceManager.GetString("UnableToHidePassword", resourceCulture);
            }
        }
        
        internal static string UnableToHidePasswordInConnectionString {
            get {
                return ResourceManager.GetString("UnableToHidePasswordInConnectionString", resourceCulture);
            }
        }
        
        internal static string UnableToInsertDefaultSNCLibraryName {
            get {
                return ResourceManager.GetString("UnableToInsertDefaultSNCLibraryName", resourceCulture);
            }
        }
        
        internal static string UnableToInsertPassword {
            get {
                return ResourceManager.GetString("UnableToInsertPassword", resourceCulture);
            }
        }
        
        internal static string UnableToParseTheSAPConnectionString {
            get {
                return ResourceManager.GetString("UnableToParseTheSAPConnectionString", resourceCulture);
            }
        }
        
        internal static string UnableToRemoveDispensableR3NameFromConnectionString {
            get {
                return ResourceManager.GetString("UnableToRemoveDispensableR3NameFromConnectionString", resourceCulture);
            }
        }
        
        internal static string UnableToRemovePassword {
            get {
                return ResourceManager.GetString("UnableToRemovePassword", resourceCulture);
            }
        }
        
        internal static string UnknownLoginSource {
            get {
                return ResourceManager.GetString("UnknownLoginSource", resourceCulture);
            }
        }
        
        internal static string UseConnectionString {
            get {
                return ResourceManager.GetString("UseConnectionString", resourceCulture);
            }
        }
        
        internal static string UserNameEmpty {
            get {
                return ResourceManager.GetString("UserNameEmpty", resourceCulture);
            }
        }
        
        internal static string UseSAPLOGONINIInformation {
            get {
                return ResourceManager.GetString("UseSAPLOGONINIInformation", resourceCulture);
            }
        }

        // Value stands in 065 (SAP.Link.Connector.SAP.cs).
    }
}
