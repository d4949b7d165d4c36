/*
 * Finds an XML configuration file under the user's Documents folder, reads company details from
 * it, and loads a logo bitmap and an icon named there. Os60Config drives this: Init checks the
 * Os60 folder, then Data\Configs, then Os60Config.xml, and hands the "Company" element to
 * Company.LoadXml. Company normalises the web and update addresses with UriTester, a hand-written
 * splitter of URI strings. Only after a successful load does the constructor build a Config for
 * that directory and set the icon and picture names, which opens the image files. Disposing
 * Os60Config disposes the Config, which releases both images.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace melleria {
    /// <summary>
    /// Owns the Config it creates, so it must be disposed to free the bitmap and icon held inside.
    /// </summary>
    public class Os60Config : IDisposable {
        // クラスフィールド
        private DirectoryInfo _Os60Directory = null;
        /// <summary>
        /// Set by Init to the Os60\Data\Configs folder; it becomes the base folder that Config
        /// resolves image names against.
        /// </summary>
        private DirectoryInfo _ConfigFileDir = null;
        private FileInfo _ConfigFile = null;

        private string _Name = "Os60Config";
        /// <summary>
        /// True only when all three folder and file checks pass and the XML yields a complete
        /// Company.
        /// </summary>
        private bool _IsLoaded = false;
        /// <summary>
        /// Created up front, so CompanyInfo is never null, even when loading fails; it then keeps
        /// its defaults, such as CompanyId "00".
        /// </summary>
        private Company _CompanyInfo = new Company();
        private Config _ConfigData  = null;

        // xml処理
        private XmlDocument _xmlDoc = new XmlDocument();

        // 処理系
        private bool _disposed = false;


//---------------------------------------------------------------------
// ■パブリックメソッド
//---------------------------------------------------------------------
        // ▼コンストラクタ
        public Os60Config() {
            // The assignment both stores Init's result and picks the branch, so IsLoaded always
            // matches which kind of Config was built.
            if (_IsLoaded = Init()) {
                // The Config must exist with its directory before the two names are set, because
                // each setter resolves its file against that directory at once.
                _ConfigData = new Config(_ConfigFileDir);
                // Setting these names does more than store strings: each setter checks for the
                // file in the config folder and loads an Icon or Bitmap from it.
                _ConfigData.IconName = _CompanyInfo.Icon;
                _ConfigData.PictureName = _CompanyInfo.Picture;
            }
            else {
                // 構成ファイルが無いので、空のデータを作成する。
                _ConfigData = new Config();
            }
        }

//---------------------------------------------------------------------
// ■プロパティ
//---------------------------------------------------------------------
        // ▼ディレクトリ
        public DirectoryInfo Os60Directory { get { return _Os60Directory; } }




        // ▼名称
        public String Name {
            get { return _Name; }
        }

        // ▼読み込み完了
        public bool IsLoaded {
            get { return _IsLoaded; }
        }

        // ▼会社情報
        public Company CompanyInfo {
            get { return _CompanyInfo; }
        }

        // ▼構成情報
        public Config ConfigData {
            get { return _ConfigData; }
        }


//---------------------------------------------------------------------
// ■プライベートメソッド
//---------------------------------------------------------------------
        // ▼xml読み込み
        private bool LoadXml() {
            try {
                // A null resolver means loading fetches no external DTDs or entities that the file
                // refers to.
                _xmlDoc.XmlResolver = null;
                _xmlDoc.Load(_ConfigFile.FullName);
                XmlNode RootNode = _xmlDoc.DocumentElement;
                // GetChildNode returns null when there is no direct "Company" child, and
                // Company.LoadXml turns that into false, so the whole load fails.
                if (!_CompanyInfo.LoadXml(GetChildNode(RootNode, "Company"))) {
                    return false;
                }
                return true;
            }
            catch (System.Exception ex) {
                // Any load or parse error, including a document with no root element, ends up here
                // and simply yields false.
                String ErrMsg = ex.Message;
                return false;
            }
        }



        // ▼指定ノード取得
        private XmlNode GetChildNode(XmlNode Root, String ChildName) {
            // Searches direct children only, by exact name, and returns the first match.
            foreach (XmlNode Child in Root.ChildNodes) {
                if (Child.Name == ChildName) return Child;
            }
            return null;
        }

        private XmlAttribute GetAttributeNode(XmlNode Root, String Name) {
            foreach (XmlAttribute attr in Root.Attributes) {
                if (attr.Name == Name) return attr;
            }
            return null;
        }


//---------------------------------------------------------------------
// ■Disposeパターン
//---------------------------------------------------------------------
        public void Dispose() {
            // GC.SuppressFinalize(this)を実行して、親クラスにおいても確実に
            // ファイナライズしないようにする。
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // ▼Dispose本体
        protected virtual void Dispose(Boolean disposing) {
            // The flag makes repeated Dispose calls harmless; only the first one releases the
            // Config.
            if (!_disposed) {
                if (disposing) {
                    // dispose everything owned by this class...
                    if (_ConfigData != null) _ConfigData.Dispose();
                }
                // set only member vars of this level of class hierarchy...
                _disposed = true;
            }
        }
//---------------------------------------------------------------------
// ■初期化
//---------------------------------------------------------------------
        // ▼初期化
        private bool Init() {
            // Records how far Init got, so the error dialog can show which step threw.
            String pos = "0";
            try {
                // --------------------
                // メインディレクトリのチェック
                // --------------------
                String MyDocumentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                pos = "1";
                _Os60Directory = new DirectoryInfo(MyDocumentPath + "\\Os60");
                if (!_Os60Directory.Exists) return false;

                // --------------------
                // データ構成ファイルのチェック
                // --------------------
                pos = "2";
                // DirectoryInfo.ToString gives back the path it was built from, so this extends
                // the folder path by plain string concatenation.
                _ConfigFileDir = new DirectoryInfo(_Os60Directory.ToString() + "\\Data\\Configs");
                if (!_ConfigFileDir.Exists) return false;

                // ファイルのチェック
                pos = "3";
                _ConfigFile = new FileInfo(_ConfigFileDir.ToString() + "\\Os60Config.xml");
                if (!_ConfigFile.Exists) return false;

                // The folder checks return false without an error dialog; only exceptions reach
                // the catch below.
                return LoadXml();
            }
            catch (System.Exception ex) {
                String MsgStr = "";
                MsgStr = "Type = " + ex.GetType().Name + "\n";
                MsgStr += "Source = " + ex.Source + "\n";
                MsgStr += "Message  = " + ex.Message + "\n";
                MsgStr += "StackTrace  = " + ex.StackTrace + "\n";
                MsgStr += "pos  = " + pos + "\n";
                // Shows the exception details with the pos marker and then reports failure, so the
                // constructor falls back to an empty Config.
                MessageBox.Show(MsgStr, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }

//---------------------------------------------------------------------
// ★会社情報クラス
//---------------------------------------------------------------------
    public class Company {
        // クラスフィールド
        private String _CompanyId = "00";
        private String _Name = "";
        private String _Address = "";
        private String _WebPage = "";
        /// <summary>
        /// Filled only by LoadXml once the WebPage text has been normalised; null if that text
        /// cannot form a Uri.
        /// </summary>
        private Uri _WebUrl = null;
        private String _UpdatePage = "";
        private Uri _UpdateUrl = null;
        private String _Picture = "";
        private String _Icon = "";


//---------------------------------------------------------------------
// ■コンストラクタ
//---------------------------------------------------------------------
        // ▼コンストラクタ
        public Company() { }
        public Company(XmlNode Root) {
            LoadXml(Root);
        }

//---------------------------------------------------------------------
// ■プロパティ
//---------------------------------------------------------------------
        // ▼会社ID
        public String CompanyId {
            get { return _CompanyId; }
        }

        // ▼会社名
        public String Name {
            get { return _Name; }
        }

        // ▼住所
        public String Address {
            get { return _Address; }
        }

        // ▼ウエブページ
        public String WebPage {
            get { return _WebPage; }
        }

        public Uri WebUrl {
            get { return _WebUrl; }
        }


        // ▼更新先ページ文字列
        public String UpdatePage {
            get { return _UpdatePage; }
        }

        public Uri UpdateUrl {
            get { return _UpdateUrl; }
        }

        // ▼会社ロゴ画像
        public String Picture {
            get { return _Picture; }
        }

        // ▼会社アイコン画像
        public String Icon {
            get { return _Icon; }
        }




        // ▼Xmlデータを読み込み
        public bool LoadXml(XmlNode Root) {
            // A missing element counts as a failed load and leaves every field at its default.
            if (Root == null) return false;

            // Counts recognised attributes only; any other attribute is ignored. An XML element
            // cannot repeat an attribute name, so a count of 7 means each of the seven names
            // appeared once.
            Int32 LoadValCount = 0;
            foreach (XmlAttribute attr in Root.Attributes) {
                switch (attr.Name) {
                case "CompanyId":
                    _CompanyId = CheckCompanyId(attr.Value);
                    LoadValCount++;
                    break;
                case "Name":
                    _Name = attr.Value;
                    LoadValCount++;
                    break;
                case "Address":
                    _Address = attr.Value;
                    LoadValCount++;
                    break;
                case "WebPage":
                    _WebPage = attr.Value;
                    LoadValCount++;
                    break;
                // The XML attribute named UpdateUrl supplies the UpdatePage text; the Uri form is
                // built from it further down.
                case "UpdateUrl":
                    _UpdatePage = attr.Value;
                    LoadValCount++;
                    break;
                case "Picture":
                    _Picture = attr.Value;
                    LoadValCount++;
                    break;
                case "Icon":
                    _Icon = attr.Value;
                    LoadValCount++;
                    break;
                default:
                    break;
                }
            }
            // すべて読み込んでいなければ読み込み失敗とする。
            if (LoadValCount != 7) return false;

            // An unusable WebPage only leaves WebUrl null, while an unusable update address fails
            // the whole load on the next lines.
            _WebPage = CheckSchemehttp(_WebPage);
            _WebUrl = MakeUrl(_WebPage);
            _UpdatePage = CheckSchemehttp(_UpdatePage);
            if ((_UpdateUrl = MakeUrl(_UpdatePage)) == null) return false;
            return true;
        }

//---------------------------------------------------------------------
// ■プライベートメソッド
//---------------------------------------------------------------------
        // ▼会社IDの整合チェック
        private string CheckCompanyId(string Source) {
            // Accepts exactly two characters that parse as 0–99; for example "07" is kept, while
            // "7" (wrong length) and "-1" (out of range) both become "00".
            string defVal = "00";
            if (string.IsNullOrEmpty(Source)) return defVal;
            if (Source.Length != 2) return defVal;
            int checkVal = 0;
            // The Length check above has already limited the input to two characters before
            // parsing.
            if (int.TryParse(Source, out checkVal)) {
                if (checkVal >= 0 && checkVal <= 99) {
                    return Source;
                }
            }
            return defVal;
        }

        // ▼schemeをhttpにチェック
        private string CheckSchemehttp(string UriString) {
            String FixedString = "";
            UriTester ut = new UriTester(UriString);
            // HasScheme and the other flags are read even when the parse returned false, because
            // UriTester fills the parts before it checks for a scheme.
            if (ut.HasScheme) {
                FixedString = ut.Scheme + "://";
            }
            else {
                FixedString = "http://";
            }
            if (ut.HasAuthority) {
                FixedString += ut.Authority;
            }
            if (ut.HasPath) {
                FixedString += ut.Path;
            }
            if (string.IsNullOrEmpty(UriString)) return FixedString;
            // チェック
            try {
                // Used only as a validity test: if the Uri constructor throws, the result becomes
                // an empty string.
                Uri tmpUri = new Uri(FixedString);
            }
            catch (System.Exception) {
                FixedString = "";
            }
            return FixedString;
        }

        // ▼Uri作成
        private Uri MakeUrl(string UriString) {
            // Empty text gives null without trying the constructor; invalid text also gives null,
            // through the catch.
            if (string.IsNullOrEmpty(UriString)) return null;
            try {
                Uri createdUri = new Uri(UriString);
                return createdUri;
            }
            catch (System.Exception ex) {
                String ErrMsg = ex.Message;
                return null;
            }
        }
    }

    //---------------------------------------------------------------------
    // ★Configデータクラス
    //---------------------------------------------------------------------
    public class Config : IDisposable {
        // クラスフィールド
        private DirectoryInfo _Path = null;
        private FileInfo _PictureFile = null;
        private FileInfo _IconFile = null;
        private String _Name = "ConfigData";
        private String _PictureName = "";
        private Bitmap _Picture = null;
        private String _IconName = "";
        private Icon _Icon = null;

        // 処理系
        private bool _disposed = false;


        //---------------------------------------------------------------------
        // ■関数
        //---------------------------------------------------------------------
        // ▼コンストラクタ
        public Config() { }

        /// <summary>
        /// The directory is stored as is; image names are later joined to it with a backslash.
        /// </summary>
        public Config(DirectoryInfo ConfigDirectory) {
            _Path = ConfigDirectory;
        }

        //---------------------------------------------------------------------
        // ■プロパティ
        //---------------------------------------------------------------------
        // ▼名称
        public String Name {
            get { return _Name; }
        }

        public String PictureName {
            get { return _PictureName; }
            // The name is stored before any check, so PictureName always returns what was set,
            // even when no bitmap could be loaded.
            set {
                _PictureName = value;
                if (_Path == null) {
                    _Picture = null;
                    return;
                }
                // Without a directory, from the parameterless constructor, the picture stays null
                // whatever name is set.
                _PictureFile = new FileInfo(_Path + "\\" + _PictureName);
                if (!_PictureFile.Exists) {
                    _Picture = null;
                    return;
                }
                if (_PictureFile.Exists) {
                    // Opens the file as a Bitmap that this Config owns and later disposes.
                    _Picture = new Bitmap(_PictureFile.FullName);
                }
            }
        }

        public Bitmap Picture {
            get { return _Picture; }
        }

        public String IconName {
            get { return _IconName; }
            set {
                _IconName = value;
                if (_Path == null) {
                    _Icon = null;
                    return;
                }
                // Unlike PictureName, a missing file leaves _Icon unchanged here instead of
                // setting it to null.
                _IconFile = new FileInfo(_Path + "\\" + _IconName);
                if (_IconFile.Exists) {
                    _Icon = new Icon(_IconFile.FullName);
                }
            }
        }
        public Icon Icon {
            get { return _Icon; }
        }

        //---------------------------------------------------------------------
        // ■Disposeパターン
        //---------------------------------------------------------------------
        public void Dispose() {
            // GC.SuppressFinalize(this)を実行して、親クラスにおいても確実に
            // ファイナライズしないようにする。

            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // ▼Dispose本体
        protected virtual void Dispose(Boolean disposing) {
            // Releases the bitmap and icon only on an explicit Dispose, and only once.
            if (!_disposed) {
                if (disposing) {
                    // dispose everything owned by this class...
                    if (_Picture != null) _Picture.Dispose();
                    if (_Icon != null) _Icon.Dispose();
                }
                // set only member vars of this level of class hierarchy...
                _disposed = true;
            }
        }

    }

    //---------------------------------------------------------------------
    // ★Uri文字列テストクラス
    //---------------------------------------------------------------------
    public class UriTester {
        // 定数定義
        public const string cDefaultScheme = "http";

        // URIの構成要素
        public const string cSchemeDelimeter = ":";
        public const string cQueryDelimeter = "?";
        public const string cFragmentDelimeter = "#";

        // URIのテスト用サンプルの定義
        public const string cTestUri = "foo://example.com:8042/over/there?name=ferret#nose";


        /// <summary>
        /// Each part defaults to an empty string, so the Has... flags are simply length tests and
        /// are never null checks.
        /// </summary>
        private string _Scheme = "";
        public string Scheme { get { return _Scheme; } }
        public bool HasScheme { get { return (_Scheme.Length > 0); } }

        private string _Authority = "";
        public string Authority { get { return _Authority; } }
        public bool HasAuthority { get { return (_Authority.Length > 0); } }

        private string _Path = "";
        public string Path { get { return _Path; } }
        public bool HasPath { get { return (_Path.Length > 0); } }

        private string _Query = "";
        public string Query { get { return _Query; } }
        public bool HasQuery { get { return (_Query.Length > 0); } }

        private string _Fragment = "";
        public string Fragment { get { return _Fragment; } }
        public bool HasFragment { get { return (_Fragment.Length > 0); } }

        // ▼オリジナルのUriを保管
        private String _OrgUriString = "";
        public String OrgUriString { get { return _OrgUriString; } }

        /// <summary>
        /// False when the parse fails, including input that has no scheme part.
        /// </summary>
        private bool _IsCorrectUriString = false;
        public bool IsCorrectUriString { get { return _IsCorrectUriString; } }

        /// <summary>
        /// Parses the built-in sample and then forces the scheme to "http", so Scheme ends up
        /// "http" instead of the parsed "foo".
        /// </summary>
        public UriTester() {
            _OrgUriString = cTestUri;
            _IsCorrectUriString = UriStringParser(_OrgUriString);
            SetDefaultScheme();
        }

        /// <summary>
        /// Only this constructor leaves OrgUriString empty; just the parse result and the parts are
        /// stored.
        /// </summary>
        public UriTester(String UriString) {
            _IsCorrectUriString = UriStringParser(UriString);
        }

        private void SetDefaultScheme() {
            _Scheme = cDefaultScheme;
        }

        // ▼Authorityを返す。
        public string GetAuthority(String UriString) {
            // Reparses into this same instance, overwriting every part, but leaves
            // IsCorrectUriString unchanged.
            UriStringParser(UriString);
            return _Authority;
        }

        // ▼Uriパーサー
        private bool UriStringParser(string UriString) {
            // Clears every part first, so nothing from an earlier parse survives an early return.
            _Scheme = "";
            _Authority = "";
            _Path = "";
            _Query = "";
            _Fragment = "";
            if (string.IsNullOrEmpty(UriString)) return false;
            string str = UriString;
            string CutStr = "";
            string AuthPathStr = "";
            string[] strAry;
            if (str.Length == 0) return false;
            // ▼Fragmentの切り出し
            strAry = str.Split(cFragmentDelimeter.ToCharArray());
            // Only the text between the first and second '#' becomes the fragment; everything
            // before the first '#' goes on.
            if (strAry.Length > 1) {
                _Fragment = strAry[1];
            }
            CutStr = strAry[0];
            if (CutStr.Length == 0) return false;
            // ▼Queryの切り出し
            strAry = CutStr.Split(cQueryDelimeter.ToCharArray());
            // As with the fragment, only the piece after the first '?' is kept as the query.
            if (strAry.Length > 1) {
                _Query = strAry[1];
            }
            AuthPathStr = strAry[0];
            if (AuthPathStr.Length == 0) return false;

            // ▼schemeの切り出し
            strAry = CutStr.Split(cSchemeDelimeter.ToCharArray(), 2);

            // The split on ':' is limited to two pieces, so a later colon, such as a port, stays
            // in the remainder. In the sample URI, "foo" becomes the scheme and
            // "//example.com:8042/…" is left.
            if (strAry.Length == 1) {
                AuthPathStr = strAry[0];
            }
            else {
                _Scheme = strAry[0];
                AuthPathStr = strAry[1];
            }
            // Drops the "//" authority marker so that the first '/'-separated piece is the
            // authority, "example.com:8042" in the sample.
            if (AuthPathStr.StartsWith("//")) {
                AuthPathStr = AuthPathStr.Substring(2);
            }
            if (AuthPathStr.Length == 0) return false;

            // ▼Authority & Pathの切り出し
            strAry = AuthPathStr.Split("/".ToCharArray());
            // Rejoins every piece after the first with '/', so "a/b/c" gives authority "a" and
            // path "/b/c".
            _Authority = strAry[0];
            if (strAry.Length > 1) {
                for (int i = 1; i < strAry.Length; i++) {
                    _Path += "/" + strAry[i];
                }
            }
            // A missing scheme still fails the parse, although authority and path have already
            // been filled in for callers such as CheckSchemehttp to use.
            if (_Scheme.Length == 0) return false;

            return true;
        }

    }
}
