namespace JaltaRen.Properties
{
    /// <summary>
    /// 此类通过自动生成，请勿修改。
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int selectedIcon
        {
            get
            {
                return ((int)(this["selectedIcon"]));
            }
            set
            {
                this["selectedIcon"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool highlightMouse
        {
            get
            {
                return ((bool)(this["highlightMouse"]));
            }
            set
            {
                this["highlightMouse"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("255, 128, 0")]
        public global::System.Drawing.Color highlightColor
        {
            get
            {
                return ((global::System.Drawing.Color)(this["highlightColor"]));
            }
            set
            {
                this["highlightColor"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int highlightRadius
        {
            get
            {
                return ((int)(this["highlightRadius"]));
            }
            set
            {
                this["highlightRadius"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("78")]
        public int highlightOpacity
        {
            get
            {
                return ((int)(this["highlightOpacity"]));
            }
            set
            {
                this["highlightOpacity"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool circleHighlight
        {
            get
            {
                return ((bool)(this["circleHighlight"]));
            }
            set
            {
                this["circleHighlight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int highlightWidth
        {
            get
            {
                return ((int)(this["highlightWidth"]));
            }
            set
            {
                this["highlightWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int highlightHeight
        {
            get
            {
                return ((int)(this["highlightHeight"]));
            }
            set
            {
                this["highlightHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int primaryX
        {
            get
            {
                return ((int)(this["primaryX"]));
            }
            set
            {
                this["primaryX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int primaryY
        {
            get
            {
                return ((int)(this["primaryY"]));
            }
            set
            {
                this["primaryY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int primaryWidth
        {
            get
            {
                return ((int)(this["primaryWidth"]));
            }
            set
            {
                this["primaryWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("768")]
        public int primaryHeight
        {
            get
            {
                return ((int)(this["primaryHeight"]));
            }
            set
            {
                this["primaryHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool extendedDisplay
        {
            get
            {
                return ((bool)(this["extendedDisplay"]));
            }
            set
            {
                this["extendedDisplay"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool toggleColor
        {
            get
            {
                return ((bool)(this["toggleColor"]));
            }
            set
            {
                this["toggleColor"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int hotKey
        {
            get
            {
                return ((int)(this["hotKey"]));
            }
            set
            {
                this["hotKey"] = value;
            }
        }
    }
}
