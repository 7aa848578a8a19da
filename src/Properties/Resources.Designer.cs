namespace FlashAirSetupTool.Properties {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FlashAirSetupTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをすべての
        ///   リソース参照に対してオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string APPLICATION_TITLE {
            get {
                return ResourceManager.GetString("APPLICATION_TITLE", resourceCulture);
            }
        }
        
        public static string APPLICATION_TITLE_VERSION {
            get {
                return ResourceManager.GetString("APPLICATION_TITLE_VERSION", resourceCulture);
            }
        }
        
        public static string BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_CANCEL", resourceCulture);
            }
        }
        
        public static string BUTTON_EULA_OK {
            get {
                return ResourceManager.GetString("BUTTON_EULA_OK", resourceCulture);
            }
        }
        
        public static string BUTTON_FINISH_OK {
            get {
                return ResourceManager.GetString("BUTTON_FINISH_OK", resourceCulture);
            }
        }
        
        public static string BUTTON_GUIDANCE_OK {
            get {
                return ResourceManager.GetString("BUTTON_GUIDANCE_OK", resourceCulture);
            }
        }
        
        public static string BUTTON_KITTING_KIT_ANOTHER {
            get {
                return ResourceManager.GetString("BUTTON_KITTING_KIT_ANOTHER", resourceCulture);
            }
        }
        
        public static string BUTTON_KITTING_OK {
            get {
                return ResourceManager.GetString("BUTTON_KITTING_OK", resourceCulture);
            }
        }
        
        public static string BUTTON_SLOT_SELECT_INIT_FA {
            get {
                return ResourceManager.GetString("BUTTON_SLOT_SELECT_INIT_FA", resourceCulture);
            }
        }
        
        public static string BUTTON_START {
            get {
                return ResourceManager.GetString("BUTTON_START", resourceCulture);
            }
        }
        
        public static string BUTTON_WIRELESS_SETTING_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_WIRELESS_SETTING_CANCEL", resourceCulture);
            }
        }
        
        public static string BUTTON_WIRELESS_SETTING_OK {
            get {
                return ResourceManager.GetString("BUTTON_WIRELESS_SETTING_OK", resourceCulture);
            }
        }
        
        public static string CHECKBOX_WIRELESS_SETTING_SHOW_PASSWORD {
            get {
                return ResourceManager.GetString("CHECKBOX_WIRELESS_SETTING_SHOW_PASSWORD", resourceCulture);
            }
        }
        
        public static string COMBOBOX_AUTOTIME_1 {
            get {
                return ResourceManager.GetString("COMBOBOX_AUTOTIME_1", resourceCulture);
            }
        }
        
        public static string COMBOBOX_AUTOTIME_10 {
            get {
                return ResourceManager.GetString("COMBOBOX_AUTOTIME_10", resourceCulture);
            }
        }
        
        public static string COMBOBOX_AUTOTIME_3 {
            get {
                return ResourceManager.GetString("COMBOBOX_AUTOTIME_3", resourceCulture);
            }
        }
        
        public static string COMBOBOX_AUTOTIME_30 {
            get {
                return ResourceManager.GetString("COMBOBOX_AUTOTIME_30", resourceCulture);
            }
        }
        
        public static string COMBOBOX_AUTOTIME_5 {
            get {
                return ResourceManager.GetString("COMBOBOX_AUTOTIME_5", resourceCulture);
            }
        }
        
        public static string COMBOBOX_AUTOTIME_NO {
            get {
                return ResourceManager.GetString("COMBOBOX_AUTOTIME_NO", resourceCulture);
            }
        }
        
        public static string COMBOBOX_LOCALE_EN {
            get {
                return ResourceManager.GetString("COMBOBOX_LOCALE_EN", resourceCulture);
            }
        }
        
        public static string COMBOBOX_LOCALE_JA {
            get {
                return ResourceManager.GetString("COMBOBOX_LOCALE_JA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Byte[] 型のローカライズされたリソースを検索します。
        /// </summary>
        public static byte[] CONFIG {
            get {
                object obj = ResourceManager.GetObject("CONFIG", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string EULA {
            get {
                return ResourceManager.GetString("EULA", resourceCulture);
            }
        }
        
        public static string EULA_TITLE {
            get {
                return ResourceManager.GetString("EULA_TITLE", resourceCulture);
            }
        }
        
        public static string MESSAGE_DRIVE_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_DRIVE_ERROR", resourceCulture);
            }
        }
        
        public static string MESSAGE_DUPLICATE_LAUNCH {
            get {
                return ResourceManager.GetString("MESSAGE_DUPLICATE_LAUNCH", resourceCulture);
            }
        }
        
        public static string MESSAGE_DUPLICATE_LAUNCH_TITLE {
            get {
                return ResourceManager.GetString("MESSAGE_DUPLICATE_LAUNCH_TITLE", resourceCulture);
            }
        }
        
        public static string MESSAGE_EARLIERVERSION_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_EARLIERVERSION_ERROR", resourceCulture);
            }
        }
        
        public static string MESSAGE_EULA_AGREEMENT {
            get {
                return ResourceManager.GetString("MESSAGE_EULA_AGREEMENT", resourceCulture);
            }
        }
        
        public static string MESSAGE_EULA_DISAGREEMENT {
            get {
                return ResourceManager.GetString("MESSAGE_EULA_DISAGREEMENT", resourceCulture);
            }
        }
        
        public static string MESSAGE_FINISH_GUIDANCE {
            get {
                return ResourceManager.GetString("MESSAGE_FINISH_GUIDANCE", resourceCulture);
            }
        }
        
        public static string MESSAGE_FINISH_STEP {
            get {
                return ResourceManager.GetString("MESSAGE_FINISH_STEP", resourceCulture);
            }
        }
        
        public static string MESSAGE_KITTING_COPIED {
            get {
                return ResourceManager.GetString("MESSAGE_KITTING_COPIED", resourceCulture);
            }
        }
        
        public static string MESSAGE_KITTING_FAILED {
            get {
                return ResourceManager.GetString("MESSAGE_KITTING_FAILED", resourceCulture);
            }
        }
        
        public static string MESSAGE_KITTING_FAILED_RETRY {
            get {
                return ResourceManager.GetString("MESSAGE_KITTING_FAILED_RETRY", resourceCulture);
            }
        }
        
        public static string MESSAGE_KITTING_SUCCESS {
            get {
                return ResourceManager.GetString("MESSAGE_KITTING_SUCCESS", resourceCulture);
            }
        }
        
        public static string MESSAGE_KITTING_VALIDATING {
            get {
                return ResourceManager.GetString("MESSAGE_KITTING_VALIDATING", resourceCulture);
            }
        }
        
        public static string MESSAGE_LOWSPACE_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_LOWSPACE_ERROR", resourceCulture);
            }
        }
        
        public static string MESSAGE_MAIN {
            get {
                return ResourceManager.GetString("MESSAGE_MAIN", resourceCulture);
            }
        }
        
        public static string MESSAGE_NEWERVERSION_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_NEWERVERSION_ERROR", resourceCulture);
            }
        }
        
        public static string MESSAGE_NOVERSION_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_NOVERSION_ERROR", resourceCulture);
            }
        }
        
        public static string MESSAGE_PROGRESS {
            get {
                return ResourceManager.GetString("MESSAGE_PROGRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Byte[] 型のローカライズされたリソースを検索します。
        /// </summary>
        public static byte[] SD_WLAN {
            get {
                object obj = ResourceManager.GetObject("SD_WLAN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   System.Byte[] 型のローカライズされたリソースを検索します。
        /// </summary>
        public static byte[] TMP {
            get {
                object obj = ResourceManager.GetObject("TMP", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap waiting_anime {
            get {
                object obj = ResourceManager.GetObject("waiting_anime", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string WIRELESS_SETTING_AUTOTIME {
            get {
                return ResourceManager.GetString("WIRELESS_SETTING_AUTOTIME", resourceCulture);
            }
        }
        
        public static string WIRELESS_SETTING_LOCALE {
            get {
                return ResourceManager.GetString("WIRELESS_SETTING_LOCALE", resourceCulture);
            }
        }
        
        public static string WIRELESS_SETTING_PASSWORD {
            get {
                return ResourceManager.GetString("WIRELESS_SETTING_PASSWORD", resourceCulture);
            }
        }
        
        public static string WIRELESS_SETTING_SSID {
            get {
                return ResourceManager.GetString("WIRELESS_SETTING_SSID", resourceCulture);
            }
        }
        
        public static string ZZZ_MESSAGE_PASSWORD_ERROR {
            get {
                return ResourceManager.GetString("ZZZ_MESSAGE_PASSWORD_ERROR", resourceCulture);
            }
        }
        
        public static string ZZZ_MESSAGE_SSID_ERROR {
            get {
                return ResourceManager.GetString("ZZZ_MESSAGE_SSID_ERROR", resourceCulture);
            }
        }
        
        public static string ZZZ_PROCESS_KITTING_FINISH {
            get {
                return ResourceManager.GetString("ZZZ_PROCESS_KITTING_FINISH", resourceCulture);
            }
        }
        
        public static string ZZZ_PROCESS_KITTING_LAN_SETTING {
            get {
                return ResourceManager.GetString("ZZZ_PROCESS_KITTING_LAN_SETTING", resourceCulture);
            }
        }
        
        public static string ZZZ_PROCESS_KITTING_RECONNECT {
            get {
                return ResourceManager.GetString("ZZZ_PROCESS_KITTING_RECONNECT", resourceCulture);
            }
        }
        
        public static string ZZZ_PROCESS_KITTING_SELECT_CONNECT {
            get {
                return ResourceManager.GetString("ZZZ_PROCESS_KITTING_SELECT_CONNECT", resourceCulture);
            }
        }
        
        public static string ZZZ_PROCESS_KITTING_START {
            get {
                return ResourceManager.GetString("ZZZ_PROCESS_KITTING_START", resourceCulture);
            }
        }
        
        public static string ZZZ_PROCESS_KITTING_TITLE {
            get {
                return ResourceManager.GetString("ZZZ_PROCESS_KITTING_TITLE", resourceCulture);
            }
        }
    }
}
