namespace NAV2BN2.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        public Settings() {
        }
        
        private static global::NAV2BN2.Properties.Settings defaultInstance = ((global::NAV2BN2.Properties.Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new global::NAV2BN2.Properties.Settings())));
        
        public static global::NAV2BN2.Properties.Settings GetInstance() {
            return defaultInstance;
        }
    }
}
