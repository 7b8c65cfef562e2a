using System.Configuration;

namespace ObleNia.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(SettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COM1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string COM {
            get {
                return ((string)(this["COM"]));
            }
            set {
                this["COM"] = value;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int DEV_ID {
            get {
                return ((int)(this["DEV_ID"]));
            }
            set {
                this["DEV_ID"] = value;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("USB")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string USB_RS232 {
            get {
                return ((string)(this["USB_RS232"]));
            }
            set {
                this["USB_RS232"] = value;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool HMI_CHECKED {
            get {
                return ((bool)(this["HMI_CHECKED"]));
            }
            set {
                this["HMI_CHECKED"] = value;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool BASIS_CHECKED {
            get {
                return ((bool)(this["BASIS_CHECKED"]));
            }
            set {
                this["BASIS_CHECKED"] = value;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool USB_HOST_CHECKED {
            get {
                return ((bool)(this["USB_HOST_CHECKED"]));
            }
            set {
                this["USB_HOST_CHECKED"] = value;
            }
        }
        
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IMAGES_CHECKED {
            get {
                return ((bool)(this["IMAGES_CHECKED"]));
            }
            set {
                this["IMAGES_CHECKED"] = value;
            }
        }

        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CONFIG_CHECKED {
            get {
                return ((bool)(this["CONFIG_CHECKED"]));
            }
            set {
                this["CONFIG_CHECKED"] = value;
            }
        }

        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SW_VERSION {
            get {
                return ((string)(this["SW_VERSION"]));
            }
            set {
                this["SW_VERSION"] = value;
            }
        }

        [UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RELOAD_HMI_HEX
        {
            get
            {
                return ((bool)(this["RELOAD_HMI_HEX"]));
            }
            set
            {
                this["RELOAD_HMI_HEX"] = value;
            }
        }

        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool START_WITH_SCANNER {
            get {
                return ((bool)(this["START_WITH_SCANNER"]));
            }
            set {
                this["START_WITH_SCANNER"] = value;
            }
        }
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SET_COM_AUTO
        {
            get
            {
                return ((bool)(this["SET_COM_AUTO"]));
            }
            set
            {
                this["SET_COM_AUTO"] = value;
            }
        }
        [UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool BASIS_BTL_VERS_1_0
        {
            get
            {
                return ((bool)(this["BASIS_BTL_VERS_1_0"]));
            }
            set
            {
                this["BASIS_BTL_VERS_1_0"] = value;
            }
        }
    }
}
