// The data types, completion delegates and event arguments of the records management service
// client (RecordsManagement.cs), in the form the web service proxy generator gives them: the
// proxy's own file names them and does not hold them. The data types carry the members that the
// records management session (NewFolderForm.cs) reads.
namespace Nordaza.Scan.Extension.Livelink.LLRM {
    using System.ComponentModel;
    using System.Xml.Serialization;

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class OTAuthentication : System.Web.Services.Protocols.SoapHeader {
        public string AuthenticationToken { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class ServiceDataObject1 {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class ServiceDataObject2 {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMAdditionalInfo : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMClassDefInfo : ServiceDataObject {
        public int NodeID { get; set; }
        public string Name { get; set; }
        public bool? Selectable { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMHoldInfo : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMHoldDocInfo : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMXRefInfo : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMRSIRetention : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMManagedTypeInfo : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMFuncAccess : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMClassProvider : ServiceDataObject {
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMCodesInfo : ServiceDataObject {
        public RMStatusCode[] RMStatusCode { get; set; }
        public RMEssCode[] RMEssCode { get; set; }
        public RMStorage[] RMStorage { get; set; }
        public RMCyclePeriod[] RMCyclePeriod { get; set; }
        public RMAccession[] RMAccession { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMStatusCode : ServiceDataObject {
        public string Status { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMEssCode : ServiceDataObject {
        public string Essential { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMStorage : ServiceDataObject {
        public string Storage { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMCyclePeriod : ServiceDataObject {
        public string CyclePeriod { get; set; }
        public string Description { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMAccession : ServiceDataObject {
        public string Accession { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMAttributeGroupDefinition : ServiceDataObject {
        public RMField[] RMField { get; set; }
    }

    [XmlType(Namespace="urn:RecMan.service.livelink.alravia.com")]
    public class RMField : ServiceDataObject {
        public string Label { get; set; }
        public string InputType { get; set; }
        public bool Add { get; set; }
    }


    public delegate void RMUpdateDetailsCompletedEventHandler(object sender, RMUpdateDetailsCompletedEventArgs e);

    public class RMUpdateDetailsCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMUpdateDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMApplyClassificationCompletedEventHandler(object sender, RMApplyClassificationCompletedEventArgs e);

    public class RMApplyClassificationCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMApplyClassificationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMApplyHoldCompletedEventHandler(object sender, RMApplyHoldCompletedEventArgs e);

    public class RMApplyHoldCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMApplyHoldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMClassificationFavoritesCompletedEventHandler(object sender, RMClassificationFavoritesCompletedEventArgs e);

    public class RMClassificationFavoritesCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMClassificationFavoritesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMClassDefInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMClassDefInfo[])results[0]; } }
    }

    public delegate void RMClassificationPickListCompletedEventHandler(object sender, RMClassificationPickListCompletedEventArgs e);

    public class RMClassificationPickListCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMClassificationPickListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMClassDefInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMClassDefInfo[])results[0]; } }
    }

    public delegate void RMGetClassificationChildrenCompletedEventHandler(object sender, RMGetClassificationChildrenCompletedEventArgs e);

    public class RMGetClassificationChildrenCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetClassificationChildrenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMClassDefInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMClassDefInfo[])results[0]; } }
    }

    public delegate void RMGetClassificationRootCompletedEventHandler(object sender, RMGetClassificationRootCompletedEventArgs e);

    public class RMGetClassificationRootCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetClassificationRootCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMClassDefInfo Result { get { RaiseExceptionIfNecessary(); return (RMClassDefInfo)results[0]; } }
    }

    public delegate void RMGetClassifyInfoCompletedEventHandler(object sender, RMGetClassifyInfoCompletedEventArgs e);

    public class RMGetClassifyInfoCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetClassifyInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMAdditionalInfo Result { get { RaiseExceptionIfNecessary(); return (RMAdditionalInfo)results[0]; } }
    }

    public delegate void RMGetCodesCompletedEventHandler(object sender, RMGetCodesCompletedEventArgs e);

    public class RMGetCodesCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetCodesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMCodesInfo Result { get { RaiseExceptionIfNecessary(); return (RMCodesInfo)results[0]; } }
    }

    public delegate void RMGetHoldsCompletedEventHandler(object sender, RMGetHoldsCompletedEventArgs e);

    public class RMGetHoldsCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetHoldsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMHoldInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMHoldInfo[])results[0]; } }
    }

    public delegate void RMGetManagedTypesCompletedEventHandler(object sender, RMGetManagedTypesCompletedEventArgs e);

    public class RMGetManagedTypesCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetManagedTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMManagedTypeInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMManagedTypeInfo[])results[0]; } }
    }

    public delegate void RMMarkOfficialCompletedEventHandler(object sender, RMMarkOfficialCompletedEventArgs e);

    public class RMMarkOfficialCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMMarkOfficialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMRemoveClassificationCompletedEventHandler(object sender, RMRemoveClassificationCompletedEventArgs e);

    public class RMRemoveClassificationCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMRemoveClassificationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMRemoveHoldCompletedEventHandler(object sender, RMRemoveHoldCompletedEventArgs e);

    public class RMRemoveHoldCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMRemoveHoldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMShowAllHoldsCompletedEventHandler(object sender, RMShowAllHoldsCompletedEventArgs e);

    public class RMShowAllHoldsCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMShowAllHoldsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMHoldDocInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMHoldDocInfo[])results[0]; } }
    }

    public delegate void RMGetClassProviderCompletedEventHandler(object sender, RMGetClassProviderCompletedEventArgs e);

    public class RMGetClassProviderCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetClassProviderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMClassProvider[] Result { get { RaiseExceptionIfNecessary(); return (RMClassProvider[])results[0]; } }
    }

    public delegate void RMApplySecondaryClassificationCompletedEventHandler(object sender, RMApplySecondaryClassificationCompletedEventArgs e);

    public class RMApplySecondaryClassificationCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMApplySecondaryClassificationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMGetClassificationInfoCompletedEventHandler(object sender, RMGetClassificationInfoCompletedEventArgs e);

    public class RMGetClassificationInfoCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetClassificationInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMClassDefInfo Result { get { RaiseExceptionIfNecessary(); return (RMClassDefInfo)results[0]; } }
    }

    public delegate void RMCreateXReferenceCompletedEventHandler(object sender, RMCreateXReferenceCompletedEventArgs e);

    public class RMCreateXReferenceCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMCreateXReferenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMRemoveXReferenceCompletedEventHandler(object sender, RMRemoveXReferenceCompletedEventArgs e);

    public class RMRemoveXReferenceCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMRemoveXReferenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMGetXReferenceCompletedEventHandler(object sender, RMGetXReferenceCompletedEventArgs e);

    public class RMGetXReferenceCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetXReferenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMXRefInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMXRefInfo[])results[0]; } }
    }

    public delegate void RMUserFunctionalAccessCompletedEventHandler(object sender, RMUserFunctionalAccessCompletedEventArgs e);

    public class RMUserFunctionalAccessCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMUserFunctionalAccessCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMFuncAccess[] Result { get { RaiseExceptionIfNecessary(); return (RMFuncAccess[])results[0]; } }
    }

    public delegate void RMBatchUpdateCompletedEventHandler(object sender, RMBatchUpdateCompletedEventArgs e);

    public class RMBatchUpdateCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMBatchUpdateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMBatchApplyHoldCompletedEventHandler(object sender, RMBatchApplyHoldCompletedEventArgs e);

    public class RMBatchApplyHoldCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMBatchApplyHoldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMBatchRemoveHoldCompletedEventHandler(object sender, RMBatchRemoveHoldCompletedEventArgs e);

    public class RMBatchRemoveHoldCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMBatchRemoveHoldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMBatchRemoveClassificationCompletedEventHandler(object sender, RMBatchRemoveClassificationCompletedEventArgs e);

    public class RMBatchRemoveClassificationCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMBatchRemoveClassificationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMBatchMarkOfficialCompletedEventHandler(object sender, RMBatchMarkOfficialCompletedEventArgs e);

    public class RMBatchMarkOfficialCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMBatchMarkOfficialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMGetRSIRetentionCompletedEventHandler(object sender, RMGetRSIRetentionCompletedEventArgs e);

    public class RMGetRSIRetentionCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetRSIRetentionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMRSIRetention Result { get { RaiseExceptionIfNecessary(); return (RMRSIRetention)results[0]; } }
    }

    public delegate void RMRemoveOfficialCompletedEventHandler(object sender, RMRemoveOfficialCompletedEventArgs e);

    public class RMRemoveOfficialCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMRemoveOfficialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMBatchRemoveOfficialCompletedEventHandler(object sender, RMBatchRemoveOfficialCompletedEventArgs e);

    public class RMBatchRemoveOfficialCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMBatchRemoveOfficialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMGetFieldInfosCompletedEventHandler(object sender, RMGetFieldInfosCompletedEventArgs e);

    public class RMGetFieldInfosCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMGetFieldInfosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMAttributeGroupDefinition Result { get { RaiseExceptionIfNecessary(); return (RMAttributeGroupDefinition)results[0]; } }
    }

    public delegate void RMCreateHoldCompletedEventHandler(object sender, RMCreateHoldCompletedEventArgs e);

    public class RMCreateHoldCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMCreateHoldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMDeleteHoldCompletedEventHandler(object sender, RMDeleteHoldCompletedEventArgs e);

    public class RMDeleteHoldCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMDeleteHoldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
    }

    public delegate void RMShowParentHoldsCompletedEventHandler(object sender, RMShowParentHoldsCompletedEventArgs e);

    public class RMShowParentHoldsCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RMShowParentHoldsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public RMHoldDocInfo[] Result { get { RaiseExceptionIfNecessary(); return (RMHoldDocInfo[])results[0]; } }
    }

}
