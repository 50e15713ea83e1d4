using System.Security.Permissions;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DriveSupport.serviceDownloads {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetFirmwareFileListCompletedEventHandler(object sender, GetFirmwareFileListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetFirmwareFileCompletedEventHandler(object sender, GetFirmwareFileCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetDefinitionFileListCompletedEventHandler(object sender, GetDefinitionFileListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetDefinitionFileCompletedEventHandler(object sender, GetDefinitionFileCompletedEventArgs e);
}
