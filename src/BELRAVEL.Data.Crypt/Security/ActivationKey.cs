using System;
using System.Xml;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;


using Lannevia.Version;
using BELRAVEL.Data.Crypt;

namespace BELRAVEL.Security
{
    /// <summary>
    /// Represents a license key which is issued to a customer and checked by BELRAVEL.Security.Activation.
    /// </summary>
    /// <remarks>This class is intented to be used internally within activation assemblies. 
    /// Course software developers should use BELRAVEL.Security.Activator to activate products and check licensing information.
    /// It stores all relevant informations in a xml based format of which parts of the document are encrytped.
    /// </remarks>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
    public sealed partial class ActivationKey : CryptedXml
    {
        /// <summary>
        /// XmlRootElementName for "ActivationKey".
        /// </summary>
        public static string XmlRootElementName = "ak";
        /// <summary>
        /// XmlMaschineIdAttributeName for "MachineId"
        /// </summary>
        public static string XmlMaschineIdAttributeName = "mid";
        /// <summary>
        /// XmlLicenseKeyAttributeName for "LicenseKey"
        /// </summary>
        public static string XmlLicenseKeyAttributeName = "lk";
        /// <summary>
        /// XmlVersionAttributeName for "Version"
        /// </summary>
        public static string XmlVersionAttributeName = "cv";
        /// <summary>
        /// XmlActivateDAte for "ActivateDate"
        /// </summary>
        public static string XmlActivateDate = "ad";
        /// <summary>
        /// XmlValidDays for "ValidDays"
        /// </summary>
        public static string XmlValidDays = "vd";
        /// <summary>
        /// XmlValidDaysNoLimits for "ValidDayNoLimitValue"
        /// </summary>
        public static string XmlValidDaysNoLimitValue = "inf";
        /// <summary>
        /// Defines the "ValidDayNoLimitValue" int representation
        /// </summary>
        public static int IntValidDaysNoLimitValue = -1;
        /// <summary>
        /// XmlDateFormat for en-Us
        /// </summary>
        public static string XmlDateFormat = "en-US";
        /// <summary>
        /// XmlOEM for OEM
        /// </summary>
        public static string XmlOEM = "oem";
        /// <summary>
        /// XmlOEMName for OEMName
        /// </summary>
        public static string XmlOEMName = "on";
        /// <summary>
        /// XmlPublicKeyToken for public key token
        /// </summary>
        public static string XmlPublicKeyToken = "pkt";
        /// <summary>
        /// XmlComputerName for ComputerName
        /// </summary>
        public static string XmlComputerName = "cn";
        /// <summary>
        /// XmlIsTestKey for IsTestKey
        /// </summary>
        public static string XmlIsTestKey = "tk";

        public static string XmlFeatureSet = "fs";

        public static string XmlUncryptedFeaturesAllowed = "uf";

        /// <summary>
        /// Gets an completelly new activation key
        /// </summary>
        public ActivationKey()
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, "ActivationKey");

            XmlElement root = XmlDocument.CreateElement(XmlRootElementName);
            XmlDocument.AppendChild(root);
        }

        /// <summary>
        /// Gets or sets MachineId of the local maschine the code is running on
        /// </summary>
        public string MachineId
        {
            get
            {
                return GetAttribute(XmlMaschineIdAttributeName);
            }
            set
            {
                SetAttribute(XmlMaschineIdAttributeName, value);
            }
        }

        public string LicenseKey
        {
            get
            {
                return GetAttribute(XmlLicenseKeyAttributeName);
            }
            set
            {
                SetAttribute(XmlLicenseKeyAttributeName, value);
            }
        }

        public string Version
        {
            get
            {
                return GetAttribute(XmlVersionAttributeName);
            }
            set
            {
                SetAttribute(XmlVersionAttributeName, value);
            }
        }

        public DateTime ActivateDate
        {
            get
            {
                string sDate = GetAttribute(XmlActivateDate);
                if (sDate == null)
                {
                    throw new Exception(string.Format(Crypter.LoadResourceString("Errors.InvalidValue"), "ActivateDate"));
                }
                return GetDateFromXml(sDate);
            }
            set
            {
                string sDate = value.ToString("G", new CultureInfo(XmlDateFormat, false));
                SetAttribute(XmlActivateDate, sDate);
            }
        }

        /// <summary>
        /// Gets ValidDays after this key is activated
        /// </summary>
        public int ValidDays
        {
            get
            {
                string sDays = GetAttribute(XmlValidDays);
                if (sDays == null)
                {
                    throw new Exception(string.Format(Crypter.LoadResourceString("Errors.InvalidValue"), "ValidDays"));
                }
                if (sDays.Equals(XmlValidDaysNoLimitValue))
                {
                    return -1;
                }

                return Convert.ToInt32(sDays);
            }
            set
            {
                string s = (value == -1) ? XmlValidDaysNoLimitValue : value.ToString();
                SetAttribute(XmlValidDays, s);
            }
        }

        /// <summary>
        /// Gets whether this license key is an OEM key or not.
        /// Defaults to 0
        /// </summary>
        public bool IsOEM
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                string s = GetAttribute(XmlOEM);
                if (s == null)
                {
                    return false;
                }

                return s.Equals("1");
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                string s = value ? "1" : "0";
                SetAttribute(XmlOEM, s);
            }
        }

        /// <summary>
        /// Gets the name of the OEM key issuer
        /// </summary>
        public string OEMName
        {
            get
            {
                return GetAttribute(XmlOEMName);
            }
            set
            {
                SetAttribute(XmlOEMName, value);
            }
        }

        public string PublicKeyToken
        {
            get
            {
                return GetAttribute(XmlPublicKeyToken);
            }
            set
            {
                SetAttribute(XmlPublicKeyToken, value);
            }
        }

        public string ComputerName
        {
            get
            {
                return GetAttribute(XmlComputerName);
            }
            set
            {
                SetAttribute(XmlComputerName, value);
            }
        }

        /// <summary>
        /// Gets wether this key is a testkey or not
        /// </summary>
        /// <value></value>
        public bool IsTestKey
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                string isTestKey = GetAttribute(XmlIsTestKey);

                return "1".Equals(isTestKey);
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value)
                {
                    SetAttribute(XmlIsTestKey, "1");
                }
                else
                {
                    RemoveAttribute(XmlIsTestKey);
                }
            }
        }

        /// <summary>
        /// Gets whether this key is limited or not.
        /// </summary>
        public bool IsLimited
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (ValidDays != -1 ? 1 : 0) != 0;
            }
        }

        /// <summary>
        /// Gets whether this key is limited but not yet running out the validation period.
        /// </summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (IsLimited == false)
                {
                    // not limited, so it's always valid
                    return true;
                }

                // limited key
                return (DaysLeft >= 0 ? 1 : 0) != 0;
            }
        }

        /// <summary>
        /// Gets the days left till the key is not valid any more.
        /// Returns -1 if "ValidDays" is set to "No Limits" or if the key has been activated in the future.
        /// </summary>
        public int DaysLeft
        {
            get
            {
                if (IsLimited == false)
                {
                    return -1;
                }

                DateTime today = DateTime.Today;

                DateTime dt = ActivateDate.AddDays(ValidDays);
                TimeSpan ts = dt.Subtract(today);

                if (ts.Days > ValidDays)
                {
                    //this means this key has been activated in the "future"
                    return -1;
                }

                return ts.Days;
            }
        }

        /// <summary>
        /// Gets wether this key has an activation date or not.
        /// </summary>
        public bool HasActivateDate
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                string date = GetAttribute(XmlActivateDate);
                return date != null;
            }
        }

        public string FeatureSetName
        {
            get
            {
                string data = PlainFeatureSet;
                if (!string.IsNullOrEmpty(data))
                {
                    if (data.Length > 0)
                    { 
                        if (data[0] != '<')
                        {
                            return data;
                        }
                    }
                }
                return null;
            }
        }

        public string PlainFeatureSet
        {
            get
            {
                return GetAttribute(XmlFeatureSet);
            }
            set
            {
                if (value != null)
                {
                    SetAttribute(XmlFeatureSet, value);
                }
                else
                {
                    RemoveAttribute(XmlFeatureSet);
                }
            }
        }

        public bool IsUncryptedFeaturesAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return GetAttribute(XmlUncryptedFeaturesAllowed) != null;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool prodDebugMode = false;
#if DEBUG
                prodDebugMode = true;
#else
                prodDebugMode = ProductInfo.IsDebugBuild;
#endif
                if (value == prodDebugMode)
                {
                    SetAttribute(XmlUncryptedFeaturesAllowed, "1");
                }
                else
                {
                    RemoveAttribute(XmlUncryptedFeaturesAllowed);
                }
            }
        }

        /// <summary>
        /// Summary description for CryptedXml.RootElementName
        /// </summary>
        protected override string RootElementName
        {
            get
            {
                return XmlRootElementName;
            }
        }

        /// <summary>
        /// Gets a internal Date represenation from its xml value.
        /// </summary>
        /// <param name="value">date in its xml string representation- see en-Us ast DateTime.ToString()</param>
        /// <returns></returns>
        private DateTime GetDateFromXml(string value)
        {
            return DateTime.Parse(value, new CultureInfo(XmlDateFormat, false), DateTimeStyles.NoCurrentDateDefault);
        }
    }
}
