// Strongly typed access to the Studio resources.
// Strings come from Resources.resx (Resources.ja.resx for Japanese). Images and the icon are files under
// src/Resources embedded in the assembly (placeholders until the product images are added), read on first use.
namespace DataIntegratorStudio.Properties {
    using System.Drawing;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataIntegratorStudio.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        private static global::System.IO.Stream GetFile(string fileName) {
            return typeof(Resources).Assembly.GetManifestResourceStream("DataIntegratorStudio.Resources." + fileName);
        }

        private static Bitmap GetImage(string name) {
            // The stream stays open for the lifetime of the bitmap, as GDI+ requires.
            return new Bitmap(GetFile(name + ".png"));
        }

        internal static string MsgNotInput {
            get {
                return ResourceManager.GetString("MsgNotInput", resourceCulture);
            }
        }

        internal static string MsgNotSelect {
            get {
                return ResourceManager.GetString("MsgNotSelect", resourceCulture);
            }
        }

        internal static string MsgNotNumber {
            get {
                return ResourceManager.GetString("MsgNotNumber", resourceCulture);
            }
        }

        internal static string MsgQuitWithoutSave {
            get {
                return ResourceManager.GetString("MsgQuitWithoutSave", resourceCulture);
            }
        }

        internal static string MsgDetailNotInput {
            get {
                return ResourceManager.GetString("MsgDetailNotInput", resourceCulture);
            }
        }

        internal static string MsgFileNotExists {
            get {
                return ResourceManager.GetString("MsgFileNotExists", resourceCulture);
            }
        }

        internal static string MsgDirectoryNotExists {
            get {
                return ResourceManager.GetString("MsgDirectoryNotExists", resourceCulture);
            }
        }

        internal static string MsgMappingDetailNotSet {
            get {
                return ResourceManager.GetString("MsgMappingDetailNotSet", resourceCulture);
            }
        }

        internal static string CaptionWatermarkNotSet {
            get {
                return ResourceManager.GetString("CaptionWatermarkNotSet", resourceCulture);
            }
        }

        internal static string MsgDownloadOk {
            get {
                return ResourceManager.GetString("MsgDownloadOk", resourceCulture);
            }
        }

        internal static string MsgConfirmOpenDownloadedFile {
            get {
                return ResourceManager.GetString("MsgConfirmOpenDownloadedFile", resourceCulture);
            }
        }

        internal static string MsgConfirmDelete {
            get {
                return ResourceManager.GetString("MsgConfirmDelete", resourceCulture);
            }
        }

        internal static string MsgBindParameterInfoNotSet {
            get {
                return ResourceManager.GetString("MsgBindParameterInfoNotSet", resourceCulture);
            }
        }

        internal static string MsgBindParametersNotConfigure {
            get {
                return ResourceManager.GetString("MsgBindParametersNotConfigure", resourceCulture);
            }
        }

        internal static string MsgTestConnectionOk {
            get {
                return ResourceManager.GetString("MsgTestConnectionOk", resourceCulture);
            }
        }

        internal static string MsgMappingErrorCannotMergeWithoutPK {
            get {
                return ResourceManager.GetString("MsgMappingErrorCannotMergeWithoutPK", resourceCulture);
            }
        }

        internal static string MsgMappingColumnNotSet {
            get {
                return ResourceManager.GetString("MsgMappingColumnNotSet", resourceCulture);
            }
        }

        internal static string MsgMailTemplateInUse {
            get {
                return ResourceManager.GetString("MsgMailTemplateInUse", resourceCulture);
            }
        }

        internal static string MsgLicenseRegistered {
            get {
                return ResourceManager.GetString("MsgLicenseRegistered", resourceCulture);
            }
        }

        internal static string MsgGroupInUse {
            get {
                return ResourceManager.GetString("MsgGroupInUse", resourceCulture);
            }
        }

        internal static string MsgErrorInvalidLicenseFile {
            get {
                return ResourceManager.GetString("MsgErrorInvalidLicenseFile", resourceCulture);
            }
        }

        internal static string MsgConfirmEnableDeleteTargetTableData {
            get {
                return ResourceManager.GetString("MsgConfirmEnableDeleteTargetTableData", resourceCulture);
            }
        }

        internal static string MsgWarnSingleAgentAlreadyRegisteredForHA {
            get {
                return ResourceManager.GetString("MsgWarnSingleAgentAlreadyRegisteredForHA", resourceCulture);
            }
        }

        internal static string MsgWarnSingleAgentAlreadyExists {
            get {
                return ResourceManager.GetString("MsgWarnSingleAgentAlreadyExists", resourceCulture);
            }
        }

        internal static string MsgWarnSecondaryAgentAlreadyExists {
            get {
                return ResourceManager.GetString("MsgWarnSecondaryAgentAlreadyExists", resourceCulture);
            }
        }

        internal static string MsgWarnPrimaryAgentAlreadyExists {
            get {
                return ResourceManager.GetString("MsgWarnPrimaryAgentAlreadyExists", resourceCulture);
            }
        }

        internal static string ShowPasswords {
            get {
                return ResourceManager.GetString("ShowPasswords", resourceCulture);
            }
        }

        internal static string ApiBindInputMapping {
            get {
                return ResourceManager.GetString("ApiBindInputMapping", resourceCulture);
            }
        }

        internal static string ApiBindOutputMode {
            get {
                return ResourceManager.GetString("ApiBindOutputMode", resourceCulture);
            }
        }

        internal static string ApiBindBatchOutput {
            get {
                return ResourceManager.GetString("ApiBindBatchOutput", resourceCulture);
            }
        }

        internal static string ApiBindPerRowOutput {
            get {
                return ResourceManager.GetString("ApiBindPerRowOutput", resourceCulture);
            }
        }

        internal static string ApiBindInputHint {
            get {
                return ResourceManager.GetString("ApiBindInputHint", resourceCulture);
            }
        }

        internal static string ApiBindInputColumn {
            get {
                return ResourceManager.GetString("ApiBindInputColumn", resourceCulture);
            }
        }

        internal static string ApiBindVariableName {
            get {
                return ResourceManager.GetString("ApiBindVariableName", resourceCulture);
            }
        }

        internal static string ApiBindVariablesButton {
            get {
                return ResourceManager.GetString("ApiBindVariablesButton", resourceCulture);
            }
        }

        internal static string ManagementKeyTitle {
            get {
                return ResourceManager.GetString("ManagementKeyTitle", resourceCulture);
            }
        }

        internal static string ManagementKeyRegister {
            get {
                return ResourceManager.GetString("ManagementKeyRegister", resourceCulture);
            }
        }

        internal static string ManagementKeyCurrent {
            get {
                return ResourceManager.GetString("ManagementKeyCurrent", resourceCulture);
            }
        }

        internal static string ManagementKeyGeneratedKeyNotice {
            get {
                return ResourceManager.GetString("ManagementKeyGeneratedKeyNotice", resourceCulture);
            }
        }

        internal static string ManagementKeyCopyFailed {
            get {
                return ResourceManager.GetString("ManagementKeyCopyFailed", resourceCulture);
            }
        }

        internal static string ManagementKeyNotEqual {
            get {
                return ResourceManager.GetString("ManagementKeyNotEqual", resourceCulture);
            }
        }

        internal static string ManagementKeyVerificationFailed {
            get {
                return ResourceManager.GetString("ManagementKeyVerificationFailed", resourceCulture);
            }
        }

        internal static string ManagementKeyAccessDenied {
            get {
                return ResourceManager.GetString("ManagementKeyAccessDenied", resourceCulture);
            }
        }

        internal static string ManagementKeyFileMissing {
            get {
                return ResourceManager.GetString("ManagementKeyFileMissing", resourceCulture);
            }
        }

        internal static string ManagementKeyIoFailure {
            get {
                return ResourceManager.GetString("ManagementKeyIoFailure", resourceCulture);
            }
        }

        internal static string ManagementKeyInvalidSettings {
            get {
                return ResourceManager.GetString("ManagementKeyInvalidSettings", resourceCulture);
            }
        }

        internal static string ManagementKeyInvalidPath {
            get {
                return ResourceManager.GetString("ManagementKeyInvalidPath", resourceCulture);
            }
        }

        internal static string ManagementKeyUnexpectedError {
            get {
                return ResourceManager.GetString("ManagementKeyUnexpectedError", resourceCulture);
            }
        }

        internal static string ManagementKeyRecoveryTitle {
            get {
                return ResourceManager.GetString("ManagementKeyRecoveryTitle", resourceCulture);
            }
        }

        internal static string ManagementKeyRecoveryHelp {
            get {
                return ResourceManager.GetString("ManagementKeyRecoveryHelp", resourceCulture);
            }
        }

        internal static string ManagementKeyChooseFolder {
            get {
                return ResourceManager.GetString("ManagementKeyChooseFolder", resourceCulture);
            }
        }

        internal static string ManagementKeyChooseFolderFirst {
            get {
                return ResourceManager.GetString("ManagementKeyChooseFolderFirst", resourceCulture);
            }
        }

        internal static string ManagementKeyExit {
            get {
                return ResourceManager.GetString("ManagementKeyExit", resourceCulture);
            }
        }

        internal static string ManagementKeyNewFolderConfirm {
            get {
                return ResourceManager.GetString("ManagementKeyNewFolderConfirm", resourceCulture);
            }
        }

        internal static string MenuFile {
            get {
                return ResourceManager.GetString("MenuFile", resourceCulture);
            }
        }

        internal static string MenuExit {
            get {
                return ResourceManager.GetString("MenuExit", resourceCulture);
            }
        }

        internal static string MenuSettings {
            get {
                return ResourceManager.GetString("MenuSettings", resourceCulture);
            }
        }

        internal static string MenuTools {
            get {
                return ResourceManager.GetString("MenuTools", resourceCulture);
            }
        }

        internal static string MenuEdit {
            get {
                return ResourceManager.GetString("MenuEdit", resourceCulture);
            }
        }

        internal static string MenuDelete {
            get {
                return ResourceManager.GetString("MenuDelete", resourceCulture);
            }
        }

        internal static string MsgConnectionInUse {
            get {
                return ResourceManager.GetString("MsgConnectionInUse", resourceCulture);
            }
        }

        internal static string MenuConnection {
            get {
                return ResourceManager.GetString("MenuConnection", resourceCulture);
            }
        }

        internal static string MenuNewConnection {
            get {
                return ResourceManager.GetString("MenuNewConnection", resourceCulture);
            }
        }

        internal static string MenuMapping {
            get {
                return ResourceManager.GetString("MenuMapping", resourceCulture);
            }
        }

        internal static string MenuMappingSelect {
            get {
                return ResourceManager.GetString("MenuMappingSelect", resourceCulture);
            }
        }

        internal static string MenuMailSetting {
            get {
                return ResourceManager.GetString("MenuMailSetting", resourceCulture);
            }
        }

        internal static string MenuWorkerAgentSetting {
            get {
                return ResourceManager.GetString("MenuWorkerAgentSetting", resourceCulture);
            }
        }

        internal static string MenuScheduleIncrementalSettings {
            get {
                return ResourceManager.GetString("MenuScheduleIncrementalSettings", resourceCulture);
            }
        }

        internal static string MenuViewSchedule {
            get {
                return ResourceManager.GetString("MenuViewSchedule", resourceCulture);
            }
        }

        internal static string MenuLogViewer {
            get {
                return ResourceManager.GetString("MenuLogViewer", resourceCulture);
            }
        }

        internal static string MenuMappingDetailView {
            get {
                return ResourceManager.GetString("MenuMappingDetailView", resourceCulture);
            }
        }

        internal static string MenuImportConfigs {
            get {
                return ResourceManager.GetString("MenuImportConfigs", resourceCulture);
            }
        }

        internal static string MenuLicense {
            get {
                return ResourceManager.GetString("MenuLicense", resourceCulture);
            }
        }

        internal static string CaptionWorkerAgentList {
            get {
                return ResourceManager.GetString("CaptionWorkerAgentList", resourceCulture);
            }
        }

        internal static string ButtonClose {
            get {
                return ResourceManager.GetString("ButtonClose", resourceCulture);
            }
        }

        internal static string ColumnWorkerAgentId {
            get {
                return ResourceManager.GetString("ColumnWorkerAgentId", resourceCulture);
            }
        }

        internal static string ColumnWorkerAgentName {
            get {
                return ResourceManager.GetString("ColumnWorkerAgentName", resourceCulture);
            }
        }

        internal static string ColumnHostName {
            get {
                return ResourceManager.GetString("ColumnHostName", resourceCulture);
            }
        }

        internal static string ColumnHighAvailabilityNode {
            get {
                return ResourceManager.GetString("ColumnHighAvailabilityNode", resourceCulture);
            }
        }

        internal static string CaptionMailTemplate {
            get {
                return ResourceManager.GetString("CaptionMailTemplate", resourceCulture);
            }
        }

        internal static string CaptionTestMail {
            get {
                return ResourceManager.GetString("CaptionTestMail", resourceCulture);
            }
        }

        internal static string LabelMailTemplateName {
            get {
                return ResourceManager.GetString("LabelMailTemplateName", resourceCulture);
            }
        }

        internal static string LabelMailTarget {
            get {
                return ResourceManager.GetString("LabelMailTarget", resourceCulture);
            }
        }

        internal static string CheckInfoTarget {
            get {
                return ResourceManager.GetString("CheckInfoTarget", resourceCulture);
            }
        }

        internal static string CheckWarningTarget {
            get {
                return ResourceManager.GetString("CheckWarningTarget", resourceCulture);
            }
        }

        internal static string CheckErrorTarget {
            get {
                return ResourceManager.GetString("CheckErrorTarget", resourceCulture);
            }
        }

        internal static string LabelMailTo {
            get {
                return ResourceManager.GetString("LabelMailTo", resourceCulture);
            }
        }

        internal static string LabelMailCC {
            get {
                return ResourceManager.GetString("LabelMailCC", resourceCulture);
            }
        }

        internal static string LabelMailSubject {
            get {
                return ResourceManager.GetString("LabelMailSubject", resourceCulture);
            }
        }

        internal static string LabelMailBody {
            get {
                return ResourceManager.GetString("LabelMailBody", resourceCulture);
            }
        }

        internal static string ButtonSave {
            get {
                return ResourceManager.GetString("ButtonSave", resourceCulture);
            }
        }

        internal static string ButtonSendTestMail {
            get {
                return ResourceManager.GetString("ButtonSendTestMail", resourceCulture);
            }
        }

        internal static string MsgTestMailSent {
            get {
                return ResourceManager.GetString("MsgTestMailSent", resourceCulture);
            }
        }

        internal static string MsgTestMailFailed {
            get {
                return ResourceManager.GetString("MsgTestMailFailed", resourceCulture);
            }
        }

        internal static Bitmap blank {
            get {
                return GetImage("blank");
            }
        }

        internal static Bitmap certificate {
            get {
                return GetImage("certificate");
            }
        }

        internal static Bitmap certificatefree {
            get {
                return GetImage("certificatefree");
            }
        }

        internal static Bitmap checkbox_checked {
            get {
                return GetImage("checkbox_checked");
            }
        }

        internal static Bitmap checkbox_unchecked {
            get {
                return GetImage("checkbox_unchecked");
            }
        }

        internal static Bitmap checkon_64 {
            get {
                return GetImage("checkon_64");
            }
        }

        internal static Bitmap delete {
            get {
                return GetImage("delete");
            }
        }

        internal static Bitmap detail {
            get {
                return GetImage("detail");
            }
        }

        internal static Bitmap edit {
            get {
                return GetImage("edit");
            }
        }

        internal static Bitmap failed {
            get {
                return GetImage("failed");
            }
        }

        internal static Bitmap flow {
            get {
                return GetImage("flow");
            }
        }

        internal static Bitmap flowactive {
            get {
                return GetImage("flowactive");
            }
        }

        internal static Bitmap flowjudge {
            get {
                return GetImage("flowjudge");
            }
        }

        internal static Bitmap flowstart {
            get {
                return GetImage("flowstart");
            }
        }

        internal static Bitmap flowstop {
            get {
                return GetImage("flowstop");
            }
        }

        internal static Bitmap gear {
            get {
                return GetImage("gear");
            }
        }

        internal static Bitmap key {
            get {
                return GetImage("key");
            }
        }

        internal static Bitmap loading {
            get {
                return GetImage("loading");
            }
        }

        internal static Bitmap panelbackground {
            get {
                return GetImage("panelbackground");
            }
        }

        internal static Bitmap processing {
            get {
                return GetImage("processing");
            }
        }

        internal static Bitmap refresh {
            get {
                return GetImage("refresh");
            }
        }

        internal static Bitmap right_arrow {
            get {
                return GetImage("right_arrow");
            }
        }

        internal static Bitmap right_arrow_16 {
            get {
                return GetImage("right_arrow_16");
            }
        }

        internal static Bitmap rightarrow {
            get {
                return GetImage("rightarrow");
            }
        }

        internal static Bitmap save {
            get {
                return GetImage("save");
            }
        }

        internal static Bitmap succeeded {
            get {
                return GetImage("succeeded");
            }
        }

        internal static Bitmap trianglerdown {
            get {
                return GetImage("trianglerdown");
            }
        }

        internal static Bitmap triangleright {
            get {
                return GetImage("triangleright");
            }
        }

        internal static Bitmap warning_16 {
            get {
                return GetImage("warning_16");
            }
        }

        internal static Icon gardetra32 {
            get {
                using (var stream = GetFile("gardetra32.ico")) {
                    return new Icon(stream);
                }
            }
        }
    }
}
