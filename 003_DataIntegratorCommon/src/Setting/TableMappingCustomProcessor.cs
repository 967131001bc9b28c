/*
 * Describes the extra steps tied to a table mapping: running SQL on a chosen connection, sending a
 * mail, and moving, renaming or backing up files, each switched on by its own flag. The mail part
 * can use its own MailMessage or point at a MailTemplateSetting by ID, and GetMailMessage resolves
 * that choice and returns a separate copy. The compression password for mailed output files is
 * stored only as bytes through an EncryptionUtil Set/Get pair. Clone copies that array and the
 * mail message so edits to a copy stay local.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// テーブルマッピングカスタムプロセッサ設定クラス
    /// </summary>
    public class TableMappingCustomProcessor
    {
        /// <summary>SQL 実行サービスを使うか否か</summary>
        public bool HaveSqlExecutionProcessor { get; set; }

        /// <summary>メール通知サービスを使うか否か</summary>
        public bool HaveMailSendProcessor { get; set; }

        /// <summary>ファイル操作サービスを使うか否か</summary>
        public bool HaveFileOperationProcessor { get; set; }

        /// <summary>SQL 実行サービス接続ID</summary>
        public string ConnectionID { get; set; }

        /// <summary>SQL 実行サービス実行SQLテキスト</summary>
        public string ProcessorSqlDetail { get; set; }

        /// <summary>メール通知サービス メールテンプレートID</summary>
        public string ProcessorMailTemplateID { get; set; }

        /// <summary>メール通知サービス 付加文言１</summary>
        public string MailAddInformation1 { get; set; }

        /// <summary>メール通知サービス 付加文言２</summary>
        public string MailAddInformation2 { get; set; }

        /// <summary>メール通知サービス 付加文言３</summary>
        public string MailAddInformation3 { get; set; }

        /// <summary>メール通知サービス ログを添付するか否か</summary>
        public bool MailAttachLog { get; set; }

        /// <summary>メール通知サービス 出力ファイルを添付するか否か</summary>
        public bool MailAttachOutputFile { get; set; }

        /// <summary>メール通知サービス 出力ファイルを圧縮添付するか否か</summary>
        public bool MailAttachOutputFileCompress { get; set; }

        /// <summary>メール通知サービス 出力ファイル圧縮データの暗号化キー</summary>
        public byte[] MailAttachOutputFileCompressPassword { get; set; }

        /// <summary>
        /// Replaces MailAttachOutputFileCompressPassword with the bytes SerializerBytes builds from
        /// the plain value and the key.
        /// </summary>
        public void SetMailAttachOutputFileCompressPassword(string value, string EncryptionKey)
        {
            this.MailAttachOutputFileCompressPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// Decodes the stored compression password with the key given; pair it with the key used
        /// when it was set.
        /// </summary>
        public string GetMailAttachOutputFileCompressPassword(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(this.MailAttachOutputFileCompressPassword, EncryptionKey);
        }

        /// <summary>メール通知サービス 出力ファイルが存在する場合はメール送信しない</summary>
        public bool DoNotSendMailWhileHaveSameOutputFile { get; set; }

        /// <summary>メール通知サービス 送付先情報</summary>
        public MailMessageInfo MailMessage { get; set; } = new MailMessageInfo();

        /// <summary>ファイル操作サービス ファイル操作タイプ</summary>
        public CommonEnums.FileOperationType FileOperation { get; set; }

        /// <summary>ファイル操作サービス 変更処理の場合：　名称変更処理か移動処理か 【true:名前変更】</summary>
        public bool FileOperationIsMoveSameDir { get; set; }

        /// <summary>ファイル操作サービス 移動の場合：　移動先フォルダ</summary>
        public string FileOperationMoveDestDir { get; set; }

        /// <summary>ファイル操作サービス 日付別サブフォルダを作成するか否か</summary>
        public bool FileOperationCreateSubfolderByDate = true;

        /// <summary>ファイル操作サービス 同一フォルダの場合 日付付与処理の種別 </summary>
        public CommonEnums.FileRenameType FileOperationRenameType { get; set; }

        /// <summary>ファイル操作サービスの 変更・移動処理の場合：　本地バックアップを行うか否か</summary>
        public bool FileLocalBackup { get; set; }

        /// <summary>ファイル操作サービスの ローカルバックアップをシステムフォルダを使用するか否か</summary>
        public bool FileLocalBackupIsUseSystemDir { get; set; }

        /// <summary>ファイル操作サービスの ローカルバックアップで日付別サブフォルダを作成するか否か</summary>
        public bool FileLocalBackupCreateSubfolderByDate = true;

        /// <summary>ファイル操作サービスの ローカルバックアップフォルダ</summary>
        public string FileLocalBackupDir { get; set; }

        /// <summary>ファイル操作サービス ローカルバックアップ先ファイル名称の変更方法</summary>
        public CommonEnums.FileRenameType FileLocalBackupRenameType { get; set; }

        /// <summary>
        /// ToString関数
        /// </summary>
        /// <returns>プロパティ値を表す文字列</returns>
        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        /// <summary>
        /// Clone関数
        /// </summary>
        /// <returns>自分自身の複製</returns>
        public TableMappingCustomProcessor Clone()
        {
            // MemberwiseClone already copies the flags, strings and enums; the next two lines
            // replace the two references that would otherwise be shared.
            var result = (TableMappingCustomProcessor)this.MemberwiseClone();

            // A null MailMessage stays null in the copy, although a new instance would get an
            // empty one from the initializer.
            result.MailMessage = this.MailMessage != null ? this.MailMessage.Clone() : null;
            result.MailAttachOutputFileCompressPassword = this.MailAttachOutputFileCompressPassword != null ? (byte[])this.MailAttachOutputFileCompressPassword.Clone() : null;

            return result;
        }

        /// <summary>
        /// メールテンプレートIDからメールメッセージの設定を取得
        /// </summary>
        /// <param name="LstMailTemplateSetting">メールテンプレート設定リスト</param>
        /// <returns>メールメッセージ情報</returns>
        public MailMessageInfo GetMailMessage(List<MailTemplateSetting> LstMailTemplateSetting)
        {
            // An empty ID and a null ID both count as no template; the returned clone is
            // independent of this instance's MailMessage.
            if (string.IsNullOrEmpty(this.ProcessorMailTemplateID))
            {
                //メールテンプレートIDが指定されていなければ、自身のメール送付先設定を使用する。
                return this.MailMessage.Clone();
            }

            // List.Find returns the first template with a matching ID, so duplicate IDs resolve to
            // the earliest entry. If none matches it returns null and the next line throws
            // NullReferenceException, so the list must hold the referenced template. The template
            // is cloned shallowly and its MailMessage is then cloned, which is the step that gives
            // the caller its own copy.
            MailTemplateSetting templateSetting = LstMailTemplateSetting.Find(n => n.MailTemplateId == this.ProcessorMailTemplateID);

            //メールテンプレートIDから設定を取得し、その設定を使用する。
            return templateSetting.Clone().MailMessage.Clone();
        }
    }
}
