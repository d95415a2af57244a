namespace Nordaza.Scan.Extension.Livelink.LLRM {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_RecordsManagement", Namespace="urn:RecMan.service.livelink.alravia.com")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataObject2))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataObject1))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataObject))]
    public class RecordsManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private OTAuthentication oTAuthenticationValueField;
        
        private System.Threading.SendOrPostCallback RMUpdateDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMApplyClassificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMApplyHoldOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMClassificationFavoritesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMClassificationPickListOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetClassificationChildrenOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetClassificationRootOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetClassifyInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetCodesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetHoldsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetManagedTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMMarkOfficialOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMRemoveClassificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMRemoveHoldOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMShowAllHoldsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetClassProviderOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMApplySecondaryClassificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetClassificationInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMCreateXReferenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMRemoveXReferenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetXReferenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMUserFunctionalAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMBatchUpdateOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMBatchApplyHoldOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMBatchRemoveHoldOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMBatchRemoveClassificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMBatchMarkOfficialOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetRSIRetentionOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMRemoveOfficialOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMBatchRemoveOfficialOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMGetFieldInfosOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMCreateHoldOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMDeleteHoldOperationCompleted;
        
        private System.Threading.SendOrPostCallback RMShowParentHoldsOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public RecordsManagement() {
            this.Url = global::Nordaza.Scan.Extension.Livelink.Properties.Settings.Default.ScanExtensionLivelink_LLRM_RecordsManagement;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public OTAuthentication OTAuthenticationValue {
            get {
                return this.oTAuthenticationValueField;
            }
            set {
                this.oTAuthenticationValueField = value;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event RMUpdateDetailsCompletedEventHandler RMUpdateDetailsCompleted;
        
        public event RMApplyClassificationCompletedEventHandler RMApplyClassificationCompleted;
        
        public event RMApplyHoldCompletedEventHandler RMApplyHoldCompleted;
        
        public event RMClassificationFavoritesCompletedEventHandler RMClassificationFavoritesCompleted;
        
        public event RMClassificationPickListCompletedEventHandler RMClassificationPickListCompleted;
        
        public event RMGetClassificationChildrenCompletedEventHandler RMGetClassificationChildrenCompleted;
        
        public event RMGetClassificationRootCompletedEventHandler RMGetClassificationRootCompleted;
        
        public event RMGetClassifyInfoCompletedEventHandler RMGetClassifyInfoCompleted;
        
        public event RMGetCodesCompletedEventHandler RMGetCodesCompleted;
        
        public event RMGetHoldsCompletedEventHandler RMGetHoldsCompleted;
        
        public event RMGetManagedTypesCompletedEventHandler RMGetManagedTypesCompleted;
        
        public event RMMarkOfficialCompletedEventHandler RMMarkOfficialCompleted;
        
        public event RMRemoveClassificationCompletedEventHandler RMRemoveClassificationCompleted;
        
        public event RMRemoveHoldCompletedEventHandler RMRemoveHoldCompleted;
        
        public event RMShowAllHoldsCompletedEventHandler RMShowAllHoldsCompleted;
        
        public event RMGetClassProviderCompletedEventHandler RMGetClassProviderCompleted;
        
        public event RMApplySecondaryClassificationCompletedEventHandler RMApplySecondaryClassificationCompleted;
        
        public event RMGetClassificationInfoCompletedEventHandler RMGetClassificationInfoCompleted;
        
        public event RMCreateXReferenceCompletedEventHandler RMCreateXReferenceCompleted;
        
        public event RMRemoveXReferenceCompletedEventHandler RMRemoveXReferenceCompleted;
        
        public event RMGetXReferenceCompletedEventHandler RMGetXReferenceCompleted;
        
        public event RMUserFunctionalAccessCompletedEventHandler RMUserFunctionalAccessCompleted;
        
        public event RMBatchUpdateCompletedEventHandler RMBatchUpdateCompleted;
        
        public event RMBatchApplyHoldCompletedEventHandler RMBatchApplyHoldCompleted;
        
        public event RMBatchRemoveHoldCompletedEventHandler RMBatchRemoveHoldCompleted;
        
        public event RMBatchRemoveClassificationCompletedEventHandler RMBatchRemoveClassificationCompleted;
        
        public event RMBatchMarkOfficialCompletedEventHandler RMBatchMarkOfficialCompleted;
        
        public event RMGetRSIRetentionCompletedEventHandler RMGetRSIRetentionCompleted;
        
        public event RMRemoveOfficialCompletedEventHandler RMRemoveOfficialCompleted;
        
        public event RMBatchRemoveOfficialCompletedEventHandler RMBatchRemoveOfficialCompleted;
        
        public event RMGetFieldInfosCompletedEventHandler RMGetFieldInfosCompleted;
        
        public event RMCreateHoldCompletedEventHandler RMCreateHoldCompleted;
        
        public event RMDeleteHoldCompletedEventHandler RMDeleteHoldCompleted;
        
        public event RMShowParentHoldsCompletedEventHandler RMShowParentHoldsCompleted;
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMUpdateDetails", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMUpdateDetails(int nodeID, int classID, RMAdditionalInfo AdditionalInfo) {
            object[] results = this.Invoke("RMUpdateDetails", new object[] {
                        nodeID,
                        classID,
                        AdditionalInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMUpdateDetails(int nodeID, int classID, RMAdditionalInfo AdditionalInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMUpdateDetails", new object[] {
                        nodeID,
                        classID,
                        AdditionalInfo}, callback, asyncState);
        }
        
        public bool EndRMUpdateDetails(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMUpdateDetailsAsync(int nodeID, int classID, RMAdditionalInfo AdditionalInfo) {
            this.RMUpdateDetailsAsync(nodeID, classID, AdditionalInfo, null);
        }
        
        public void RMUpdateDetailsAsync(int nodeID, int classID, RMAdditionalInfo AdditionalInfo, object userState) {
            if ((this.RMUpdateDetailsOperationCompleted == null)) {
                this.RMUpdateDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMUpdateDetailsOperationCompleted);
            }
            this.InvokeAsync("RMUpdateDetails", new object[] {
                        nodeID,
                        classID,
                        AdditionalInfo}, this.RMUpdateDetailsOperationCompleted, userState);
        }
        
        private void OnRMUpdateDetailsOperationCompleted(object arg) {
            if ((this.RMUpdateDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMUpdateDetailsCompleted(this, new RMUpdateDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMApplyClassification", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMApplyClassification(int nodeID, int classID, RMAdditionalInfo AdditionalInfo, [System.Xml.Serialization.XmlElementAttribute("secClassIDs")] int[] secClassIDs) {
            object[] results = this.Invoke("RMApplyClassification", new object[] {
                        nodeID,
                        classID,
                        AdditionalInfo,
                        secClassIDs});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMApplyClassification(int nodeID, int classID, RMAdditionalInfo AdditionalInfo, int[] secClassIDs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMApplyClassification", new object[] {
                        nodeID,
                        classID,
                        AdditionalInfo,
                        secClassIDs}, callback, asyncState);
        }
        
        public bool EndRMApplyClassification(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMApplyClassificationAsync(int nodeID, int classID, RMAdditionalInfo AdditionalInfo, int[] secClassIDs) {
            this.RMApplyClassificationAsync(nodeID, classID, AdditionalInfo, secClassIDs, null);
        }
        
        public void RMApplyClassificationAsync(int nodeID, int classID, RMAdditionalInfo AdditionalInfo, int[] secClassIDs, object userState) {
            if ((this.RMApplyClassificationOperationCompleted == null)) {
                this.RMApplyClassificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMApplyClassificationOperationCompleted);
            }
            this.InvokeAsync("RMApplyClassification", new object[] {
                        nodeID,
                        classID,
                        AdditionalInfo,
                        secClassIDs}, this.RMApplyClassificationOperationCompleted, userState);
        }
        
        private void OnRMApplyClassificationOperationCompleted(object arg) {
            if ((this.RMApplyClassificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMApplyClassificationCompleted(this, new RMApplyClassificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMApplyHold", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMApplyHold(int nodeID, int holdID) {
            object[] results = this.Invoke("RMApplyHold", new object[] {
                        nodeID,
                        holdID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMApplyHold(int nodeID, int holdID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMApplyHold", new object[] {
                        nodeID,
                        holdID}, callback, asyncState);
        }
        
        public bool EndRMApplyHold(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMApplyHoldAsync(int nodeID, int holdID) {
            this.RMApplyHoldAsync(nodeID, holdID, null);
        }
        
        public void RMApplyHoldAsync(int nodeID, int holdID, object userState) {
            if ((this.RMApplyHoldOperationCompleted == null)) {
                this.RMApplyHoldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMApplyHoldOperationCompleted);
            }
            this.InvokeAsync("RMApplyHold", new object[] {
                        nodeID,
                        holdID}, this.RMApplyHoldOperationCompleted, userState);
        }
        
        private void OnRMApplyHoldOperationCompleted(object arg) {
            if ((this.RMApplyHoldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMApplyHoldCompleted(this, new RMApplyHoldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMClassificationFavorites", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMClassificationFavoritesResult", IsNullable=true)]
        public RMClassDefInfo[] RMClassificationFavorites() {
            object[] results = this.Invoke("RMClassificationFavorites", new object[0]);
            return ((RMClassDefInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMClassificationFavorites(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMClassificationFavorites", new object[0], callback, asyncState);
        }
        
        public RMClassDefInfo[] EndRMClassificationFavorites(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMClassDefInfo[])(results[0]));
        }
        
        public void RMClassificationFavoritesAsync() {
            this.RMClassificationFavoritesAsync(null);
        }
        
        public void RMClassificationFavoritesAsync(object userState) {
            if ((this.RMClassificationFavoritesOperationCompleted == null)) {
                this.RMClassificationFavoritesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMClassificationFavoritesOperationCompleted);
            }
            this.InvokeAsync("RMClassificationFavorites", new object[0], this.RMClassificationFavoritesOperationCompleted, userState);
        }
        
        private void OnRMClassificationFavoritesOperationCompleted(object arg) {
            if ((this.RMClassificationFavoritesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMClassificationFavoritesCompleted(this, new RMClassificationFavoritesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMClassificationPickList", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMClassificationPickListResult", IsNullable=true)]
        public RMClassDefInfo[] RMClassificationPickList(int PickListType) {
            object[] results = this.Invoke("RMClassificationPickList", new object[] {
                        PickListType});
            return ((RMClassDefInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMClassificationPickList(int PickListType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMClassificationPickList", new object[] {
                        PickListType}, callback, asyncState);
        }
        
        public RMClassDefInfo[] EndRMClassificationPickList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMClassDefInfo[])(results[0]));
        }
        
        public void RMClassificationPickListAsync(int PickListType) {
            this.RMClassificationPickListAsync(PickListType, null);
        }
        
        public void RMClassificationPickListAsync(int PickListType, object userState) {
            if ((this.RMClassificationPickListOperationCompleted == null)) {
                this.RMClassificationPickListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMClassificationPickListOperationCompleted);
            }
            this.InvokeAsync("RMClassificationPickList", new object[] {
                        PickListType}, this.RMClassificationPickListOperationCompleted, userState);
        }
        
        private void OnRMClassificationPickListOperationCompleted(object arg) {
            if ((this.RMClassificationPickListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMClassificationPickListCompleted(this, new RMClassificationPickListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetClassificationChildren", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMGetClassificationChildrenResult", IsNullable=true)]
        public RMClassDefInfo[] RMGetClassificationChildren(int ClassID) {
            object[] results = this.Invoke("RMGetClassificationChildren", new object[] {
                        ClassID});
            return ((RMClassDefInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetClassificationChildren(int ClassID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetClassificationChildren", new object[] {
                        ClassID}, callback, asyncState);
        }
        
        public RMClassDefInfo[] EndRMGetClassificationChildren(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMClassDefInfo[])(results[0]));
        }
        
        public void RMGetClassificationChildrenAsync(int ClassID) {
            this.RMGetClassificationChildrenAsync(ClassID, null);
        }
        
        public void RMGetClassificationChildrenAsync(int ClassID, object userState) {
            if ((this.RMGetClassificationChildrenOperationCompleted == null)) {
                this.RMGetClassificationChildrenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetClassificationChildrenOperationCompleted);
            }
            this.InvokeAsync("RMGetClassificationChildren", new object[] {
                        ClassID}, this.RMGetClassificationChildrenOperationCompleted, userState);
        }
        
        private void OnRMGetClassificationChildrenOperationCompleted(object arg) {
            if ((this.RMGetClassificationChildrenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetClassificationChildrenCompleted(this, new RMGetClassificationChildrenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetClassificationRoot", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RMClassDefInfo RMGetClassificationRoot() {
            object[] results = this.Invoke("RMGetClassificationRoot", new object[0]);
            return ((RMClassDefInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetClassificationRoot(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetClassificationRoot", new object[0], callback, asyncState);
        }
        
        public RMClassDefInfo EndRMGetClassificationRoot(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMClassDefInfo)(results[0]));
        }
        
        public void RMGetClassificationRootAsync() {
            this.RMGetClassificationRootAsync(null);
        }
        
        public void RMGetClassificationRootAsync(object userState) {
            if ((this.RMGetClassificationRootOperationCompleted == null)) {
                this.RMGetClassificationRootOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetClassificationRootOperationCompleted);
            }
            this.InvokeAsync("RMGetClassificationRoot", new object[0], this.RMGetClassificationRootOperationCompleted, userState);
        }
        
        private void OnRMGetClassificationRootOperationCompleted(object arg) {
            if ((this.RMGetClassificationRootCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetClassificationRootCompleted(this, new RMGetClassificationRootCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetClassifyInfo", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RMAdditionalInfo RMGetClassifyInfo(int NodeID) {
            object[] results = this.Invoke("RMGetClassifyInfo", new object[] {
                        NodeID});
            return ((RMAdditionalInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetClassifyInfo(int NodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetClassifyInfo", new object[] {
                        NodeID}, callback, asyncState);
        }
        
        public RMAdditionalInfo EndRMGetClassifyInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMAdditionalInfo)(results[0]));
        }
        
        public void RMGetClassifyInfoAsync(int NodeID) {
            this.RMGetClassifyInfoAsync(NodeID, null);
        }
        
        public void RMGetClassifyInfoAsync(int NodeID, object userState) {
            if ((this.RMGetClassifyInfoOperationCompleted == null)) {
                this.RMGetClassifyInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetClassifyInfoOperationCompleted);
            }
            this.InvokeAsync("RMGetClassifyInfo", new object[] {
                        NodeID}, this.RMGetClassifyInfoOperationCompleted, userState);
        }
        
        private void OnRMGetClassifyInfoOperationCompleted(object arg) {
            if ((this.RMGetClassifyInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetClassifyInfoCompleted(this, new RMGetClassifyInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetCodes", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RMCodesInfo RMGetCodes() {
            object[] results = this.Invoke("RMGetCodes", new object[0]);
            return ((RMCodesInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetCodes(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetCodes", new object[0], callback, asyncState);
        }
        
        public RMCodesInfo EndRMGetCodes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMCodesInfo)(results[0]));
        }
        
        public void RMGetCodesAsync() {
            this.RMGetCodesAsync(null);
        }
        
        public void RMGetCodesAsync(object userState) {
            if ((this.RMGetCodesOperationCompleted == null)) {
                this.RMGetCodesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetCodesOperationCompleted);
            }
            this.InvokeAsync("RMGetCodes", new object[0], this.RMGetCodesOperationCompleted, userState);
        }
        
        private void OnRMGetCodesOperationCompleted(object arg) {
            if ((this.RMGetCodesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetCodesCompleted(this, new RMGetCodesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetHolds", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMGetHoldsResult", IsNullable=true)]
        public RMHoldInfo[] RMGetHolds(bool bActive) {
            object[] results = this.Invoke("RMGetHolds", new object[] {
                        bActive});
            return ((RMHoldInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetHolds(bool bActive, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetHolds", new object[] {
                        bActive}, callback, asyncState);
        }
        
        public RMHoldInfo[] EndRMGetHolds(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMHoldInfo[])(results[0]));
        }
        
        public void RMGetHoldsAsync(bool bActive) {
            this.RMGetHoldsAsync(bActive, null);
        }
        
        public void RMGetHoldsAsync(bool bActive, object userState) {
            if ((this.RMGetHoldsOperationCompleted == null)) {
                this.RMGetHoldsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetHoldsOperationCompleted);
            }
            this.InvokeAsync("RMGetHolds", new object[] {
                        bActive}, this.RMGetHoldsOperationCompleted, userState);
        }
        
        private void OnRMGetHoldsOperationCompleted(object arg) {
            if ((this.RMGetHoldsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetHoldsCompleted(this, new RMGetHoldsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetManagedTypes", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMGetManagedTypesResult", IsNullable=true)]
        public RMManagedTypeInfo[] RMGetManagedTypes() {
            object[] results = this.Invoke("RMGetManagedTypes", new object[0]);
            return ((RMManagedTypeInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetManagedTypes(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetManagedTypes", new object[0], callback, asyncState);
        }
        
        public RMManagedTypeInfo[] EndRMGetManagedTypes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMManagedTypeInfo[])(results[0]));
        }
        
        public void RMGetManagedTypesAsync() {
            this.RMGetManagedTypesAsync(null);
        }
        
        public void RMGetManagedTypesAsync(object userState) {
            if ((this.RMGetManagedTypesOperationCompleted == null)) {
                this.RMGetManagedTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetManagedTypesOperationCompleted);
            }
            this.InvokeAsync("RMGetManagedTypes", new object[0], this.RMGetManagedTypesOperationCompleted, userState);
        }
        
        private void OnRMGetManagedTypesOperationCompleted(object arg) {
            if ((this.RMGetManagedTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetManagedTypesCompleted(this, new RMGetManagedTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMMarkOfficial", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMMarkOfficial(int NodeID) {
            object[] results = this.Invoke("RMMarkOfficial", new object[] {
                        NodeID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMMarkOfficial(int NodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMMarkOfficial", new object[] {
                        NodeID}, callback, asyncState);
        }
        
        public bool EndRMMarkOfficial(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMMarkOfficialAsync(int NodeID) {
            this.RMMarkOfficialAsync(NodeID, null);
        }
        
        public void RMMarkOfficialAsync(int NodeID, object userState) {
            if ((this.RMMarkOfficialOperationCompleted == null)) {
                this.RMMarkOfficialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMMarkOfficialOperationCompleted);
            }
            this.InvokeAsync("RMMarkOfficial", new object[] {
                        NodeID}, this.RMMarkOfficialOperationCompleted, userState);
        }
        
        private void OnRMMarkOfficialOperationCompleted(object arg) {
            if ((this.RMMarkOfficialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMMarkOfficialCompleted(this, new RMMarkOfficialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMRemoveClassification", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMRemoveClassification(int NodeID, [System.Xml.Serialization.XmlElementAttribute("ClassIDList")] int[] ClassIDList) {
            object[] results = this.Invoke("RMRemoveClassification", new object[] {
                        NodeID,
                        ClassIDList});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMRemoveClassification(int NodeID, int[] ClassIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMRemoveClassification", new object[] {
                        NodeID,
                        ClassIDList}, callback, asyncState);
        }
        
        public bool EndRMRemoveClassification(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMRemoveClassificationAsync(int NodeID, int[] ClassIDList) {
            this.RMRemoveClassificationAsync(NodeID, ClassIDList, null);
        }
        
        public void RMRemoveClassificationAsync(int NodeID, int[] ClassIDList, object userState) {
            if ((this.RMRemoveClassificationOperationCompleted == null)) {
                this.RMRemoveClassificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMRemoveClassificationOperationCompleted);
            }
            this.InvokeAsync("RMRemoveClassification", new object[] {
                        NodeID,
                        ClassIDList}, this.RMRemoveClassificationOperationCompleted, userState);
        }
        
        private void OnRMRemoveClassificationOperationCompleted(object arg) {
            if ((this.RMRemoveClassificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMRemoveClassificationCompleted(this, new RMRemoveClassificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMRemoveHold", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMRemoveHold(int nodeID, int holdID) {
            object[] results = this.Invoke("RMRemoveHold", new object[] {
                        nodeID,
                        holdID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMRemoveHold(int nodeID, int holdID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMRemoveHold", new object[] {
                        nodeID,
                        holdID}, callback, asyncState);
        }
        
        public bool EndRMRemoveHold(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMRemoveHoldAsync(int nodeID, int holdID) {
            this.RMRemoveHoldAsync(nodeID, holdID, null);
        }
        
        public void RMRemoveHoldAsync(int nodeID, int holdID, object userState) {
            if ((this.RMRemoveHoldOperationCompleted == null)) {
                this.RMRemoveHoldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMRemoveHoldOperationCompleted);
            }
            this.InvokeAsync("RMRemoveHold", new object[] {
                        nodeID,
                        holdID}, this.RMRemoveHoldOperationCompleted, userState);
        }
        
        private void OnRMRemoveHoldOperationCompleted(object arg) {
            if ((this.RMRemoveHoldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMRemoveHoldCompleted(this, new RMRemoveHoldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMShowAllHolds", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMShowAllHoldsResult", IsNullable=true)]
        public RMHoldDocInfo[] RMShowAllHolds(int nodeID) {
            object[] results = this.Invoke("RMShowAllHolds", new object[] {
                        nodeID});
            return ((RMHoldDocInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMShowAllHolds(int nodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMShowAllHolds", new object[] {
                        nodeID}, callback, asyncState);
        }
        
        public RMHoldDocInfo[] EndRMShowAllHolds(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMHoldDocInfo[])(results[0]));
        }
        
        public void RMShowAllHoldsAsync(int nodeID) {
            this.RMShowAllHoldsAsync(nodeID, null);
        }
        
        public void RMShowAllHoldsAsync(int nodeID, object userState) {
            if ((this.RMShowAllHoldsOperationCompleted == null)) {
                this.RMShowAllHoldsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMShowAllHoldsOperationCompleted);
            }
            this.InvokeAsync("RMShowAllHolds", new object[] {
                        nodeID}, this.RMShowAllHoldsOperationCompleted, userState);
        }
        
        private void OnRMShowAllHoldsOperationCompleted(object arg) {
            if ((this.RMShowAllHoldsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMShowAllHoldsCompleted(this, new RMShowAllHoldsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetClassProvider", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMGetClassProviderResult", IsNullable=true)]
        public RMClassProvider[] RMGetClassProvider([System.Xml.Serialization.XmlElementAttribute("ClassIDList")] int[] ClassIDList) {
            object[] results = this.Invoke("RMGetClassProvider", new object[] {
                        ClassIDList});
            return ((RMClassProvider[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetClassProvider(int[] ClassIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetClassProvider", new object[] {
                        ClassIDList}, callback, asyncState);
        }
        
        public RMClassProvider[] EndRMGetClassProvider(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMClassProvider[])(results[0]));
        }
        
        public void RMGetClassProviderAsync(int[] ClassIDList) {
            this.RMGetClassProviderAsync(ClassIDList, null);
        }
        
        public void RMGetClassProviderAsync(int[] ClassIDList, object userState) {
            if ((this.RMGetClassProviderOperationCompleted == null)) {
                this.RMGetClassProviderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetClassProviderOperationCompleted);
            }
            this.InvokeAsync("RMGetClassProvider", new object[] {
                        ClassIDList}, this.RMGetClassProviderOperationCompleted, userState);
        }
        
        private void OnRMGetClassProviderOperationCompleted(object arg) {
            if ((this.RMGetClassProviderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetClassProviderCompleted(this, new RMGetClassProviderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMApplySecondaryClassification", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMApplySecondaryClassification(int NodeID, int ClassID) {
            object[] results = this.Invoke("RMApplySecondaryClassification", new object[] {
                        NodeID,
                        ClassID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMApplySecondaryClassification(int NodeID, int ClassID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMApplySecondaryClassification", new object[] {
                        NodeID,
                        ClassID}, callback, asyncState);
        }
        
        public bool EndRMApplySecondaryClassification(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMApplySecondaryClassificationAsync(int NodeID, int ClassID) {
            this.RMApplySecondaryClassificationAsync(NodeID, ClassID, null);
        }
        
        public void RMApplySecondaryClassificationAsync(int NodeID, int ClassID, object userState) {
            if ((this.RMApplySecondaryClassificationOperationCompleted == null)) {
                this.RMApplySecondaryClassificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMApplySecondaryClassificationOperationCompleted);
            }
            this.InvokeAsync("RMApplySecondaryClassification", new object[] {
                        NodeID,
                        ClassID}, this.RMApplySecondaryClassificationOperationCompleted, userState);
        }
        
        private void OnRMApplySecondaryClassificationOperationCompleted(object arg) {
            if ((this.RMApplySecondaryClassificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMApplySecondaryClassificationCompleted(this, new RMApplySecondaryClassificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetClassificationInfo", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RMClassDefInfo RMGetClassificationInfo(int NodeID) {
            object[] results = this.Invoke("RMGetClassificationInfo", new object[] {
                        NodeID});
            return ((RMClassDefInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetClassificationInfo(int NodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetClassificationInfo", new object[] {
                        NodeID}, callback, asyncState);
        }
        
        public RMClassDefInfo EndRMGetClassificationInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMClassDefInfo)(results[0]));
        }
        
        public void RMGetClassificationInfoAsync(int NodeID) {
            this.RMGetClassificationInfoAsync(NodeID, null);
        }
        
        public void RMGetClassificationInfoAsync(int NodeID, object userState) {
            if ((this.RMGetClassificationInfoOperationCompleted == null)) {
                this.RMGetClassificationInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetClassificationInfoOperationCompleted);
            }
            this.InvokeAsync("RMGetClassificationInfo", new object[] {
                        NodeID}, this.RMGetClassificationInfoOperationCompleted, userState);
        }
        
        private void OnRMGetClassificationInfoOperationCompleted(object arg) {
            if ((this.RMGetClassificationInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetClassificationInfoCompleted(this, new RMGetClassificationInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMCreateXReference", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMCreateXReference(int NodeID, int xNodeID, string DocXRefTyp, string xComments) {
            object[] results = this.Invoke("RMCreateXReference", new object[] {
                        NodeID,
                        xNodeID,
                        DocXRefTyp,
                        xComments});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMCreateXReference(int NodeID, int xNodeID, string DocXRefTyp, string xComments, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMCreateXReference", new object[] {
                        NodeID,
                        xNodeID,
                        DocXRefTyp,
                        xComments}, callback, asyncState);
        }
        
        public bool EndRMCreateXReference(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMCreateXReferenceAsync(int NodeID, int xNodeID, string DocXRefTyp, string xComments) {
            this.RMCreateXReferenceAsync(NodeID, xNodeID, DocXRefTyp, xComments, null);
        }
        
        public void RMCreateXReferenceAsync(int NodeID, int xNodeID, string DocXRefTyp, string xComments, object userState) {
            if ((this.RMCreateXReferenceOperationCompleted == null)) {
                this.RMCreateXReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMCreateXReferenceOperationCompleted);
            }
            this.InvokeAsync("RMCreateXReference", new object[] {
                        NodeID,
                        xNodeID,
                        DocXRefTyp,
                        xComments}, this.RMCreateXReferenceOperationCompleted, userState);
        }
        
        private void OnRMCreateXReferenceOperationCompleted(object arg) {
            if ((this.RMCreateXReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMCreateXReferenceCompleted(this, new RMCreateXReferenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMRemoveXReference", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMRemoveXReference(int NodeID, int xNodeID, string DocXRefTyp) {
            object[] results = this.Invoke("RMRemoveXReference", new object[] {
                        NodeID,
                        xNodeID,
                        DocXRefTyp});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMRemoveXReference(int NodeID, int xNodeID, string DocXRefTyp, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMRemoveXReference", new object[] {
                        NodeID,
                        xNodeID,
                        DocXRefTyp}, callback, asyncState);
        }
        
        public bool EndRMRemoveXReference(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMRemoveXReferenceAsync(int NodeID, int xNodeID, string DocXRefTyp) {
            this.RMRemoveXReferenceAsync(NodeID, xNodeID, DocXRefTyp, null);
        }
        
        public void RMRemoveXReferenceAsync(int NodeID, int xNodeID, string DocXRefTyp, object userState) {
            if ((this.RMRemoveXReferenceOperationCompleted == null)) {
                this.RMRemoveXReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMRemoveXReferenceOperationCompleted);
            }
            this.InvokeAsync("RMRemoveXReference", new object[] {
                        NodeID,
                        xNodeID,
                        DocXRefTyp}, this.RMRemoveXReferenceOperationCompleted, userState);
        }
        
        private void OnRMRemoveXReferenceOperationCompleted(object arg) {
            if ((this.RMRemoveXReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMRemoveXReferenceCompleted(this, new RMRemoveXReferenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetXReference", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMGetXReferenceResult", IsNullable=true)]
        public RMXRefInfo[] RMGetXReference(int NodeID) {
            object[] results = this.Invoke("RMGetXReference", new object[] {
                        NodeID});
            return ((RMXRefInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetXReference(int NodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetXReference", new object[] {
                        NodeID}, callback, asyncState);
        }
        
        public RMXRefInfo[] EndRMGetXReference(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMXRefInfo[])(results[0]));
        }
        
        public void RMGetXReferenceAsync(int NodeID) {
            this.RMGetXReferenceAsync(NodeID, null);
        }
        
        public void RMGetXReferenceAsync(int NodeID, object userState) {
            if ((this.RMGetXReferenceOperationCompleted == null)) {
                this.RMGetXReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetXReferenceOperationCompleted);
            }
            this.InvokeAsync("RMGetXReference", new object[] {
                        NodeID}, this.RMGetXReferenceOperationCompleted, userState);
        }
        
        private void OnRMGetXReferenceOperationCompleted(object arg) {
            if ((this.RMGetXReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetXReferenceCompleted(this, new RMGetXReferenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMUserFunctionalAccess", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMUserFunctionalAccessResult", IsNullable=true)]
        public RMFuncAccess[] RMUserFunctionalAccess([System.Xml.Serialization.XmlElementAttribute("functionsList")] int[] functionsList) {
            object[] results = this.Invoke("RMUserFunctionalAccess", new object[] {
                        functionsList});
            return ((RMFuncAccess[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMUserFunctionalAccess(int[] functionsList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMUserFunctionalAccess", new object[] {
                        functionsList}, callback, asyncState);
        }
        
        public RMFuncAccess[] EndRMUserFunctionalAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMFuncAccess[])(results[0]));
        }
        
        public void RMUserFunctionalAccessAsync(int[] functionsList) {
            this.RMUserFunctionalAccessAsync(functionsList, null);
        }
        
        public void RMUserFunctionalAccessAsync(int[] functionsList, object userState) {
            if ((this.RMUserFunctionalAccessOperationCompleted == null)) {
                this.RMUserFunctionalAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMUserFunctionalAccessOperationCompleted);
            }
            this.InvokeAsync("RMUserFunctionalAccess", new object[] {
                        functionsList}, this.RMUserFunctionalAccessOperationCompleted, userState);
        }
        
        private void OnRMUserFunctionalAccessOperationCompleted(object arg) {
            if ((this.RMUserFunctionalAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMUserFunctionalAccessCompleted(this, new RMUserFunctionalAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMBatchUpdate", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMBatchUpdate([System.Xml.Serialization.XmlElementAttribute("NodeIDList")] int[] NodeIDList, int classID, RMAdditionalInfo AdditionalInfo) {
            object[] results = this.Invoke("RMBatchUpdate", new object[] {
                        NodeIDList,
                        classID,
                        AdditionalInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMBatchUpdate(int[] NodeIDList, int classID, RMAdditionalInfo AdditionalInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMBatchUpdate", new object[] {
                        NodeIDList,
                        classID,
                        AdditionalInfo}, callback, asyncState);
        }
        
        public bool EndRMBatchUpdate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMBatchUpdateAsync(int[] NodeIDList, int classID, RMAdditionalInfo AdditionalInfo) {
            this.RMBatchUpdateAsync(NodeIDList, classID, AdditionalInfo, null);
        }
        
        public void RMBatchUpdateAsync(int[] NodeIDList, int classID, RMAdditionalInfo AdditionalInfo, object userState) {
            if ((this.RMBatchUpdateOperationCompleted == null)) {
                this.RMBatchUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMBatchUpdateOperationCompleted);
            }
            this.InvokeAsync("RMBatchUpdate", new object[] {
                        NodeIDList,
                        classID,
                        AdditionalInfo}, this.RMBatchUpdateOperationCompleted, userState);
        }
        
        private void OnRMBatchUpdateOperationCompleted(object arg) {
            if ((this.RMBatchUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMBatchUpdateCompleted(this, new RMBatchUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMBatchApplyHold", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMBatchApplyHold([System.Xml.Serialization.XmlElementAttribute("NodeIDList")] int[] NodeIDList, int holdID) {
            object[] results = this.Invoke("RMBatchApplyHold", new object[] {
                        NodeIDList,
                        holdID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMBatchApplyHold(int[] NodeIDList, int holdID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMBatchApplyHold", new object[] {
                        NodeIDList,
                        holdID}, callback, asyncState);
        }
        
        public bool EndRMBatchApplyHold(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMBatchApplyHoldAsync(int[] NodeIDList, int holdID) {
            this.RMBatchApplyHoldAsync(NodeIDList, holdID, null);
        }
        
        public void RMBatchApplyHoldAsync(int[] NodeIDList, int holdID, object userState) {
            if ((this.RMBatchApplyHoldOperationCompleted == null)) {
                this.RMBatchApplyHoldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMBatchApplyHoldOperationCompleted);
            }
            this.InvokeAsync("RMBatchApplyHold", new object[] {
                        NodeIDList,
                        holdID}, this.RMBatchApplyHoldOperationCompleted, userState);
        }
        
        private void OnRMBatchApplyHoldOperationCompleted(object arg) {
            if ((this.RMBatchApplyHoldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMBatchApplyHoldCompleted(this, new RMBatchApplyHoldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMBatchRemoveHold", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMBatchRemoveHold([System.Xml.Serialization.XmlElementAttribute("NodeIDList")] int[] NodeIDList, int holdID) {
            object[] results = this.Invoke("RMBatchRemoveHold", new object[] {
                        NodeIDList,
                        holdID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMBatchRemoveHold(int[] NodeIDList, int holdID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMBatchRemoveHold", new object[] {
                        NodeIDList,
                        holdID}, callback, asyncState);
        }
        
        public bool EndRMBatchRemoveHold(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMBatchRemoveHoldAsync(int[] NodeIDList, int holdID) {
            this.RMBatchRemoveHoldAsync(NodeIDList, holdID, null);
        }
        
        public void RMBatchRemoveHoldAsync(int[] NodeIDList, int holdID, object userState) {
            if ((this.RMBatchRemoveHoldOperationCompleted == null)) {
                this.RMBatchRemoveHoldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMBatchRemoveHoldOperationCompleted);
            }
            this.InvokeAsync("RMBatchRemoveHold", new object[] {
                        NodeIDList,
                        holdID}, this.RMBatchRemoveHoldOperationCompleted, userState);
        }
        
        private void OnRMBatchRemoveHoldOperationCompleted(object arg) {
            if ((this.RMBatchRemoveHoldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMBatchRemoveHoldCompleted(this, new RMBatchRemoveHoldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMBatchRemoveClassification", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMBatchRemoveClassification([System.Xml.Serialization.XmlElementAttribute("NodeIDList")] int[] NodeIDList, [System.Xml.Serialization.XmlElementAttribute("ClassIDList")] int[] ClassIDList) {
            object[] results = this.Invoke("RMBatchRemoveClassification", new object[] {
                        NodeIDList,
                        ClassIDList});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMBatchRemoveClassification(int[] NodeIDList, int[] ClassIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMBatchRemoveClassification", new object[] {
                        NodeIDList,
                        ClassIDList}, callback, asyncState);
        }
        
        public bool EndRMBatchRemoveClassification(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMBatchRemoveClassificationAsync(int[] NodeIDList, int[] ClassIDList) {
            this.RMBatchRemoveClassificationAsync(NodeIDList, ClassIDList, null);
        }
        
        public void RMBatchRemoveClassificationAsync(int[] NodeIDList, int[] ClassIDList, object userState) {
            if ((this.RMBatchRemoveClassificationOperationCompleted == null)) {
                this.RMBatchRemoveClassificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMBatchRemoveClassificationOperationCompleted);
            }
            this.InvokeAsync("RMBatchRemoveClassification", new object[] {
                        NodeIDList,
                        ClassIDList}, this.RMBatchRemoveClassificationOperationCompleted, userState);
        }
        
        private void OnRMBatchRemoveClassificationOperationCompleted(object arg) {
            if ((this.RMBatchRemoveClassificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMBatchRemoveClassificationCompleted(this, new RMBatchRemoveClassificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMBatchMarkOfficial", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMBatchMarkOfficial([System.Xml.Serialization.XmlElementAttribute("NodeIDList")] int[] NodeIDList) {
            object[] results = this.Invoke("RMBatchMarkOfficial", new object[] {
                        NodeIDList});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMBatchMarkOfficial(int[] NodeIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMBatchMarkOfficial", new object[] {
                        NodeIDList}, callback, asyncState);
        }
        
        public bool EndRMBatchMarkOfficial(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMBatchMarkOfficialAsync(int[] NodeIDList) {
            this.RMBatchMarkOfficialAsync(NodeIDList, null);
        }
        
        public void RMBatchMarkOfficialAsync(int[] NodeIDList, object userState) {
            if ((this.RMBatchMarkOfficialOperationCompleted == null)) {
                this.RMBatchMarkOfficialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMBatchMarkOfficialOperationCompleted);
            }
            this.InvokeAsync("RMBatchMarkOfficial", new object[] {
                        NodeIDList}, this.RMBatchMarkOfficialOperationCompleted, userState);
        }
        
        private void OnRMBatchMarkOfficialOperationCompleted(object arg) {
            if ((this.RMBatchMarkOfficialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMBatchMarkOfficialCompleted(this, new RMBatchMarkOfficialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetRSIRetention", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RMRSIRetention RMGetRSIRetention(string RSI) {
            object[] results = this.Invoke("RMGetRSIRetention", new object[] {
                        RSI});
            return ((RMRSIRetention)(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetRSIRetention(string RSI, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetRSIRetention", new object[] {
                        RSI}, callback, asyncState);
        }
        
        public RMRSIRetention EndRMGetRSIRetention(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMRSIRetention)(results[0]));
        }
        
        public void RMGetRSIRetentionAsync(string RSI) {
            this.RMGetRSIRetentionAsync(RSI, null);
        }
        
        public void RMGetRSIRetentionAsync(string RSI, object userState) {
            if ((this.RMGetRSIRetentionOperationCompleted == null)) {
                this.RMGetRSIRetentionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetRSIRetentionOperationCompleted);
            }
            this.InvokeAsync("RMGetRSIRetention", new object[] {
                        RSI}, this.RMGetRSIRetentionOperationCompleted, userState);
        }
        
        private void OnRMGetRSIRetentionOperationCompleted(object arg) {
            if ((this.RMGetRSIRetentionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetRSIRetentionCompleted(this, new RMGetRSIRetentionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMRemoveOfficial", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMRemoveOfficial(int NodeID) {
            object[] results = this.Invoke("RMRemoveOfficial", new object[] {
                        NodeID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMRemoveOfficial(int NodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMRemoveOfficial", new object[] {
                        NodeID}, callback, asyncState);
        }
        
        public bool EndRMRemoveOfficial(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMRemoveOfficialAsync(int NodeID) {
            this.RMRemoveOfficialAsync(NodeID, null);
        }
        
        public void RMRemoveOfficialAsync(int NodeID, object userState) {
            if ((this.RMRemoveOfficialOperationCompleted == null)) {
                this.RMRemoveOfficialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMRemoveOfficialOperationCompleted);
            }
            this.InvokeAsync("RMRemoveOfficial", new object[] {
                        NodeID}, this.RMRemoveOfficialOperationCompleted, userState);
        }
        
        private void OnRMRemoveOfficialOperationCompleted(object arg) {
            if ((this.RMRemoveOfficialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMRemoveOfficialCompleted(this, new RMRemoveOfficialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMBatchRemoveOfficial", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMBatchRemoveOfficial([System.Xml.Serialization.XmlElementAttribute("NodeIDList")] int[] NodeIDList) {
            object[] results = this.Invoke("RMBatchRemoveOfficial", new object[] {
                        NodeIDList});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMBatchRemoveOfficial(int[] NodeIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMBatchRemoveOfficial", new object[] {
                        NodeIDList}, callback, asyncState);
        }
        
        public bool EndRMBatchRemoveOfficial(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMBatchRemoveOfficialAsync(int[] NodeIDList) {
            this.RMBatchRemoveOfficialAsync(NodeIDList, null);
        }
        
        public void RMBatchRemoveOfficialAsync(int[] NodeIDList, object userState) {
            if ((this.RMBatchRemoveOfficialOperationCompleted == null)) {
                this.RMBatchRemoveOfficialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMBatchRemoveOfficialOperationCompleted);
            }
            this.InvokeAsync("RMBatchRemoveOfficial", new object[] {
                        NodeIDList}, this.RMBatchRemoveOfficialOperationCompleted, userState);
        }
        
        private void OnRMBatchRemoveOfficialOperationCompleted(object arg) {
            if ((this.RMBatchRemoveOfficialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMBatchRemoveOfficialCompleted(this, new RMBatchRemoveOfficialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMGetFieldInfos", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RMAttributeGroupDefinition RMGetFieldInfos(string objectType) {
            object[] results = this.Invoke("RMGetFieldInfos", new object[] {
                        objectType});
            return ((RMAttributeGroupDefinition)(results[0]));
        }
        
        public System.IAsyncResult BeginRMGetFieldInfos(string objectType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMGetFieldInfos", new object[] {
                        objectType}, callback, asyncState);
        }
        
        public RMAttributeGroupDefinition EndRMGetFieldInfos(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMAttributeGroupDefinition)(results[0]));
        }
        
        public void RMGetFieldInfosAsync(string objectType) {
            this.RMGetFieldInfosAsync(objectType, null);
        }
        
        public void RMGetFieldInfosAsync(string objectType, object userState) {
            if ((this.RMGetFieldInfosOperationCompleted == null)) {
                this.RMGetFieldInfosOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMGetFieldInfosOperationCompleted);
            }
            this.InvokeAsync("RMGetFieldInfos", new object[] {
                        objectType}, this.RMGetFieldInfosOperationCompleted, userState);
        }
        
        private void OnRMGetFieldInfosOperationCompleted(object arg) {
            if ((this.RMGetFieldInfosCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMGetFieldInfosCompleted(this, new RMGetFieldInfosCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMCreateHold", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMCreateHold(RMHoldInfo HoldInfo) {
            object[] results = this.Invoke("RMCreateHold", new object[] {
                        HoldInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMCreateHold(RMHoldInfo HoldInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMCreateHold", new object[] {
                        HoldInfo}, callback, asyncState);
        }
        
        public bool EndRMCreateHold(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMCreateHoldAsync(RMHoldInfo HoldInfo) {
            this.RMCreateHoldAsync(HoldInfo, null);
        }
        
        public void RMCreateHoldAsync(RMHoldInfo HoldInfo, object userState) {
            if ((this.RMCreateHoldOperationCompleted == null)) {
                this.RMCreateHoldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMCreateHoldOperationCompleted);
            }
            this.InvokeAsync("RMCreateHold", new object[] {
                        HoldInfo}, this.RMCreateHoldOperationCompleted, userState);
        }
        
        private void OnRMCreateHoldOperationCompleted(object arg) {
            if ((this.RMCreateHoldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMCreateHoldCompleted(this, new RMCreateHoldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMDeleteHold", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RMDeleteHold(int HoldID) {
            object[] results = this.Invoke("RMDeleteHold", new object[] {
                        HoldID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRMDeleteHold(int HoldID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMDeleteHold", new object[] {
                        HoldID}, callback, asyncState);
        }
        
        public bool EndRMDeleteHold(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RMDeleteHoldAsync(int HoldID) {
            this.RMDeleteHoldAsync(HoldID, null);
        }
        
        public void RMDeleteHoldAsync(int HoldID, object userState) {
            if ((this.RMDeleteHoldOperationCompleted == null)) {
                this.RMDeleteHoldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMDeleteHoldOperationCompleted);
            }
            this.InvokeAsync("RMDeleteHold", new object[] {
                        HoldID}, this.RMDeleteHoldOperationCompleted, userState);
        }
        
        private void OnRMDeleteHoldOperationCompleted(object arg) {
            if ((this.RMDeleteHoldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMDeleteHoldCompleted(this, new RMDeleteHoldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("OTAuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:RecMan.service.livelink.alravia.com/RMShowParentHolds", RequestNamespace="urn:RecMan.service.livelink.alravia.com", ResponseNamespace="urn:RecMan.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RMShowParentHoldsResult", IsNullable=true)]
        public RMHoldDocInfo[] RMShowParentHolds(int nodeID) {
            object[] results = this.Invoke("RMShowParentHolds", new object[] {
                        nodeID});
            return ((RMHoldDocInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginRMShowParentHolds(int nodeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RMShowParentHolds", new object[] {
                        nodeID}, callback, asyncState);
        }
        
        public RMHoldDocInfo[] EndRMShowParentHolds(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RMHoldDocInfo[])(results[0]));
        }
        
        public void RMShowParentHoldsAsync(int nodeID) {
            this.RMShowParentHoldsAsync(nodeID, null);
        }
        
        public void RMShowParentHoldsAsync(int nodeID, object userState) {
            if ((this.RMShowParentHoldsOperationCompleted == null)) {
                this.RMShowParentHoldsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRMShowParentHoldsOperationCompleted);
            }
            this.InvokeAsync("RMShowParentHolds", new object[] {
                        nodeID}, this.RMShowParentHoldsOperationCompleted, userState);
        }
        
        private void OnRMShowParentHoldsOperationCompleted(object arg) {
            if ((this.RMShowParentHoldsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RMShowParentHoldsCompleted(this, new RMShowParentHoldsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
