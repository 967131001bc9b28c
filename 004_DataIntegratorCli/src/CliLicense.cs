using System;
using System.IO;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCli
{
    /// <summary>
    /// `license` サブコマンドのレスポンス payload 構築用データクラス。
    /// </summary>
    internal sealed class CliLicenseInfo
    {
        public string Edition { get; set; }
        public bool Valid { get; set; }
        /// <summary>
        /// Every early return relies on these defaults: Edition null, Valid false, AiUsePermitted
        /// false.
        /// </summary>
        public string Status { get; set; } = "unavailable";
        /// <summary>
        /// AI（自然言語質問 `/query`）を使用可能か（ローカルで決定的に導出）。
        /// trial / standard かつ有効なライセンスのみ true。
        /// </summary>
        public bool AiUsePermitted { get; set; }
    }

    /// <summary>
    /// `license` サブコマンドのライセンス参照ヘルパー。
    /// マシンに置かれている .lic を CLI プロセス内で直接読み取る。
    /// </summary>
    internal static class CliLicense
    {
        /// <summary>
        /// 既定の .lic ファイルから指定 UUID のライセンスを読み取る。
        /// </summary>
        internal static CliLicenseInfo ReadInstalled(string licenseNo)
        {
            // The file is always named gardetra.lic, in the same directory as the worker basic setting
            // file.
            string licenseFilePath = Path.Combine(
                Path.GetDirectoryName(DataIntegratorUtils.GetWorkerBasicSettingFileName()),
                "gardetra.lic");
            return Read(licenseNo, licenseFilePath);
        }

        /// <summary>
        /// 指定ファイルから指定 UUID のライセンスを読み取り、レスポンス用データを構築する。
        /// 読み取り不能・未登録の場合は status="unavailable" の値を返す。
        /// </summary>
        internal static CliLicenseInfo Read(string licenseNo, string path)
        {
            // A blank number returns before the file is opened.
            if (string.IsNullOrWhiteSpace(licenseNo))
            {
                return new CliLicenseInfo();
            }

            LicenseSetting installed = LicenseSetting.LoadFromLicFile(licenseNo, path);
            // An edition number outside the enum is treated like a missing license, so it never
            // reaches ToString or the AI check.
            if (installed == null || !Enum.IsDefined(typeof(CommonEnums.LicenseEdition), installed.Edition))
            {
                return new CliLicenseInfo();
            }

            // Any loaded license that is not valid is reported as "expired". AI use also requires
            // the trial or standard edition, so other valid editions get false.
            return new CliLicenseInfo
            {
                Edition = installed.Edition.ToString(),
                Valid = installed.IsValid,
                Status = installed.IsValid ? "valid" : "expired",
                AiUsePermitted = installed.IsValid
                    && (installed.Edition == CommonEnums.LicenseEdition.Developer || installed.Edition == CommonEnums.LicenseEdition.Standard)
            };
        }
    }
}
