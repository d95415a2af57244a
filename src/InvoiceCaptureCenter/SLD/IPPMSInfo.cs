/*
 * Read-only product identification values for one installation: a product code GUID, several
 * product names, a number, a version, a main instance, the version name and ID of three
 * components, and a registry location. Every member is a getter, so an implementation fixes the
 * values and callers such as SLDDataSupplier.CollectData only read them.
 */
using System;

namespace InvoiceCaptureCenter.SLD
{
    public interface IPPMSInfo
    {
        /// <summary>
        /// Get the PPMS Product Code of the installation
        /// </summary>
        Guid ProductCode { get; }

        /// <summary>
        /// PPMS Product Name
        /// </summary>
        string PPMS_ProductName { get; }
        /// <summary>
        /// Four further name strings alongside PPMS_ProductName; SLDProduct carries a matching
        /// Name1 to Name4 set.
        /// </summary>
        string PPMS_ProductName1 { get; }
        string PPMS_ProductName2 { get; }
        string PPMS_ProductName3 { get; }
        string PPMS_ProductName4 { get; }

        /// <summary>
        /// PPMS Product number
        /// </summary>
        string PPMS_ProductNumber { get; }

        /// <summary>
        /// PPMS Version
        /// </summary>
        string PPMS_SoftwareComponentVersion { get; }

        /// <summary>
        /// PPMS additional info 1
        /// </summary>
        string PPMS_MainInstance { get; }

        /// <summary>
        /// Component name
        /// </summary>
        string PPMS_ComponentVersionName_RecognitionServer { get; }

        /// <summary>
        /// Component version id
        /// </summary>
        string PPMS_ComponentVersionID_RecognitionServer { get; }

        /// <summary>
        /// Component name
        /// </summary>
        string PPMS_ComponentVersionName_ValidationClient { get; }

        /// <summary>
        /// Component version id
        /// </summary>
        string PPMS_ComponentVersionID_ValidationClient { get; }

        /// <summary>
        /// Component name
        /// </summary>
        string PPMS_ComponentVersionName_CustomizingClient { get; }

        /// <summary>
        /// Component version id
        /// </summary>
        string PPMS_ComponentVersionID_CustomizingClient { get; }

        /// <summary>
        /// Installation path
        /// </summary>
        string PPMS_RegistryLocation { get; }

    }
}
