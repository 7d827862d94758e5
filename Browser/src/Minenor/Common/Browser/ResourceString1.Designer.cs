namespace Minenor.Common.Browser {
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
    internal class ResourceString1 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceString1() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Minenor.Common.Browser.ResourceString1", typeof(ResourceString1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   「アドレス：」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Ctl_Addr {
            get {
                return ResourceManager.GetString("Ctl_Addr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「終了後」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Ctl_Config {
            get {
                return ResourceManager.GetString("Ctl_Config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「インストールフォルダ：」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Ctl_InstFolder {
            get {
                return ResourceManager.GetString("Ctl_InstFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OK」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Ctl_OK {
            get {
                return ResourceManager.GetString("Ctl_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Browserを再ダウンロード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Ctl_ReDownload {
            get {
                return ResourceManager.GetString("Ctl_ReDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Browser ブラウザです」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LinkDescription {
            get {
                return ResourceManager.GetString("LinkDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「SylaTra」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LinkName {
            get {
                return ResourceManager.GetString("LinkName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Mnu_Config {
            get {
                return ResourceManager.GetString("Mnu_Config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「File の拡張子を確認してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_CheckExt {
            get {
                return ResourceManager.GetString("Msg_CheckExt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「File が見つかりません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_FileNotFound {
            get {
                return ResourceManager.GetString("Msg_FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Lock しました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Lock {
            get {
                return ResourceManager.GetString("Msg_Lock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アドレスを入力してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_NeedAddr {
            get {
                return ResourceManager.GetString("Msg_NeedAddr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダを指定してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_NeedFolder {
            get {
                return ResourceManager.GetString("Msg_NeedFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Save に失敗しました。終了してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_SaveErr {
            get {
                return ResourceManager.GetString("Msg_SaveErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「インストールフォルダを指定してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_SelectFolder {
            get {
                return ResourceManager.GetString("Msg_SelectFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ホーム URL を設定してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_SetHomeDir {
            get {
                return ResourceManager.GetString("Msg_SetHomeDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「取得日時が取れません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_SvrDateErr {
            get {
                return ResourceManager.GetString("Msg_SvrDateErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「更新情報 ({0}) が取れません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_UptFailed {
            get {
                return ResourceManager.GetString("Msg_UptFailed", resourceCulture);
            }
        }
    }
}
