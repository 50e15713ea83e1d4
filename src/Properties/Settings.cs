/*
 * Gives typed access to the library's configuration values through ApplicationSettingsBase: four
 * user-scoped values that can be read and written, and one application-scoped service address that
 * is read-only. Each property casts the result of the string indexer, and all reads and writes go
 * through the single shared Default instance.
 */
namespace DriveSupport.Properties {

    /// <summary>
    /// The library's settings: user settings kept between runs, and the download service's
    /// address, which the caller's application configuration gives.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// Synchronized returns a wrapper that locks around each access, and every thread is given
        /// this one instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Changes made through these user-scoped setters outlast the run only once Save is called
        /// on the instance; until then they live in memory.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("WIRED")]
        public global::DriveSupport.CommsType CommsType {
            get {
                return ((global::DriveSupport.CommsType)(this["CommsType"]));
            }
            set {
                this["CommsType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string SerialPort {
            get {
                return ((string)(this["SerialPort"]));
            }
            set {
                this["SerialPort"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HasDeletedFirmware {
            get {
                return ((bool)(this["HasDeletedFirmware"]));
            }
            set {
                this["HasDeletedFirmware"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CopyDDFsFromFolder {
            get {
                return ((bool)(this["CopyDDFsFromFolder"]));
            }
            set {
                this["CopyDDFsFromFolder"] = value;
            }
        }

        /// <summary>
        /// There is no setter: an application-scoped value can be changed only in the configuration
        /// file, not at run time.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string DriveSupport_serviceDownloads_DownloadService {
            get {
                return ((string)(this["DriveSupport_serviceDownloads_DownloadService"]));
            }
        }
    }
}
