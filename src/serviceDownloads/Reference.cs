#pragma warning disable 1591

namespace DriveSupport.serviceDownloads {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DownloadServiceSoap", Namespace="http://www.elrivia.co.uk/softwareupdate/")]
    public partial class DownloadService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetFirmwareFileListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDefinitionFileListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFirmwareFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDefinitionFileOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public DownloadService() {
            this.Url = global::DriveSupport.Properties.Settings.Default.DriveSupport_serviceDownloads_DownloadService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event GetFirmwareFileListCompletedEventHandler GetFirmwareFileListCompleted;
        
        /// <remarks/>
        public event GetDefinitionFileListCompletedEventHandler GetDefinitionFileListCompleted;
        
        /// <remarks/>
        public event GetFirmwareFileCompletedEventHandler GetFirmwareFileCompleted;
        
        /// <remarks/>
        public event GetDefinitionFileCompletedEventHandler GetDefinitionFileCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.elrivia.co.uk/softwareupdate/GetFirmwareFileList", RequestNamespace="http://www.elrivia.co.uk/softwareupdate/", ResponseNamespace="http://www.elrivia.co.uk/softwareupdate/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetFirmwareFileList(string company) {
            object[] results = this.Invoke("GetFirmwareFileList", new object[] {
                        company});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void GetFirmwareFileListAsync(string company) {
            this.GetFirmwareFileListAsync(company, null);
        }
        
        /// <remarks/>
        public void GetFirmwareFileListAsync(string company, object userState) {
            if ((this.GetFirmwareFileListOperationCompleted == null)) {
                this.GetFirmwareFileListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFirmwareFileListOperationCompleted);
            }
            this.InvokeAsync("GetFirmwareFileList", new object[] {
                        company}, this.GetFirmwareFileListOperationCompleted, userState);
        }
        
        private void OnGetFirmwareFileListOperationCompleted(object arg) {
            if ((this.GetFirmwareFileListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFirmwareFileListCompleted(this, new GetFirmwareFileListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.elrivia.co.uk/softwareupdate/GetDefinitionFileList", RequestNamespace="http://www.elrivia.co.uk/softwareupdate/", ResponseNamespace="http://www.elrivia.co.uk/softwareupdate/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DefinitionFileDetails[] GetDefinitionFileList(string company) {
            object[] results = this.Invoke("GetDefinitionFileList", new object[] {
                        company});
            return ((DefinitionFileDetails[])(results[0]));
        }
        
        /// <remarks/>
        public void GetDefinitionFileListAsync(string company) {
            this.GetDefinitionFileListAsync(company, null);
        }
        
        /// <remarks/>
        public void GetDefinitionFileListAsync(string company, object userState) {
            if ((this.GetDefinitionFileListOperationCompleted == null)) {
                this.GetDefinitionFileListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDefinitionFileListOperationCompleted);
            }
            this.InvokeAsync("GetDefinitionFileList", new object[] {
                        company}, this.GetDefinitionFileListOperationCompleted, userState);
        }
        
        private void OnGetDefinitionFileListOperationCompleted(object arg) {
            if ((this.GetDefinitionFileListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDefinitionFileListCompleted(this, new GetDefinitionFileListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.elrivia.co.uk/softwareupdate/GetFirmwareFile", RequestNamespace="http://www.elrivia.co.uk/softwareupdate/", ResponseNamespace="http://www.elrivia.co.uk/softwareupdate/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SignedDataTransfer GetFirmwareFile(string company, string filename) {
            object[] results = this.Invoke("GetFirmwareFile", new object[] {
                        company,
                        filename});
            return ((SignedDataTransfer)(results[0]));
        }
        
        /// <remarks/>
        public void GetFirmwareFileAsync(string company, string filename) {
            this.GetFirmwareFileAsync(company, filename, null);
        }
        
        /// <remarks/>
        public void GetFirmwareFileAsync(string company, string filename, object userState) {
            if ((this.GetFirmwareFileOperationCompleted == null)) {
                this.GetFirmwareFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFirmwareFileOperationCompleted);
            }
            this.InvokeAsync("GetFirmwareFile", new object[] {
                        company,
                        filename}, this.GetFirmwareFileOperationCompleted, userState);
        }
        
        private void OnGetFirmwareFileOperationCompleted(object arg) {
            if ((this.GetFirmwareFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFirmwareFileCompleted(this, new GetFirmwareFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.elrivia.co.uk/softwareupdate/GetDefinitionFile", RequestNamespace="http://www.elrivia.co.uk/softwareupdate/", ResponseNamespace="http://www.elrivia.co.uk/softwareupdate/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SignedDataTransfer GetDefinitionFile(string company, string filename) {
            object[] results = this.Invoke("GetDefinitionFile", new object[] {
                        company,
                        filename});
            return ((SignedDataTransfer)(results[0]));
        }
        
        /// <remarks/>
        public void GetDefinitionFileAsync(string company, string filename) {
            this.GetDefinitionFileAsync(company, filename, null);
        }
        
        /// <remarks/>
        public void GetDefinitionFileAsync(string company, string filename, object userState) {
            if ((this.GetDefinitionFileOperationCompleted == null)) {
                this.GetDefinitionFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDefinitionFileOperationCompleted);
            }
            this.InvokeAsync("GetDefinitionFile", new object[] {
                        company,
                        filename}, this.GetDefinitionFileOperationCompleted, userState);
        }
        
        private void OnGetDefinitionFileOperationCompleted(object arg) {
            if ((this.GetDefinitionFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDefinitionFileCompleted(this, new GetDefinitionFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/softwareupdate/")]
    public partial class DefinitionFileDetails {
        
        private string filenameField;
        
        private string driveTypeField;
        
        private decimal firmwareVersionField;
        
        private int fileVersionField;
        
        /// <remarks/>
        public string filename {
            get {
                return this.filenameField;
            }
            set {
                this.filenameField = value;
            }
        }
        
        /// <remarks/>
        public string driveType {
            get {
                return this.driveTypeField;
            }
            set {
                this.driveTypeField = value;
            }
        }
        
        /// <remarks/>
        public decimal firmwareVersion {
            get {
                return this.firmwareVersionField;
            }
            set {
                this.firmwareVersionField = value;
            }
        }
        
        /// <remarks/>
        public int fileVersion {
            get {
                return this.fileVersionField;
            }
            set {
                this.fileVersionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/softwareupdate/")]
    public partial class SignedDataTransfer {
        
        private string dataField;
        
        private byte[] shallowCopySignedDataField;
        
        private byte[] shallowCopySignatureField;
        
        /// <remarks/>
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ShallowCopySignedData {
            get {
                return this.shallowCopySignedDataField;
            }
            set {
                this.shallowCopySignedDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ShallowCopySignature {
            get {
                return this.shallowCopySignatureField;
            }
            set {
                this.shallowCopySignatureField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetFirmwareFileListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetFirmwareFileListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetDefinitionFileListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetDefinitionFileListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public DefinitionFileDetails[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DefinitionFileDetails[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetFirmwareFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetFirmwareFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SignedDataTransfer Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SignedDataTransfer)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetDefinitionFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetDefinitionFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SignedDataTransfer Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SignedDataTransfer)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
