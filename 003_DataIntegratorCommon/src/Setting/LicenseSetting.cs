/*
 * Holds a license record and moves it to and from a file: LicenseKey turns the object into text
 * with ObjectToString, then into bytes with EncryptionUtil.SerializerBytes using LicenseNo as the
 * key argument, and LoadFromLicFile reverses both steps. Static methods build and check
 * 16-character codes whose last four characters are letters, each derived from every character
 * before it by a doubled-weight sum modulo 26.
 */
using DataIntegratorCommon.Utils;
using System;
using System.Xml.Serialization;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class LicenseSetting
    {
        private const int DefaultLicenseValidMonths = 6;
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const int Radix = 26;
        public LicenseSetting()
        {
            Edition = LicenseEdition.Developer;
            LicenseNo = "SD0000ZALDABEX000000";
            Licensee = "GARDETRA Developer";
            IssueDate = System.DateTime.Now;
            SubscriptionPeriodFrom = System.DateTime.Now;
            SubscriptionPeriodTo = System.DateTime.Now.AddMonths(DefaultLicenseValidMonths);
            TotalLicenses = 1;
            Comment = string.Empty;
        }

        // ライセンスエディションの定義
        public LicenseEdition Edition { get; set; }


        // 備考
        public string Comment { get; set; }

        //実際に登録したLicenseキー
        public byte[] LicenseKey
        {
            // Built afresh from the current property values on every read, so the bytes follow any
            // change; LicenseNo enters both as data and as the key argument.
            get { return   EncryptionUtil.SerializerBytes(DataIntegratorUtils.ObjectToString(this), LicenseNo); }
        }
        

        //ライセンスの有効判定
        public bool IsValid
        {
            get{
                    // Compares against today's midnight, so the license stays valid for the whole
                    // day of SubscriptionPeriodTo: an end at 15:00 still counts as valid at 20:00
                    // that day and lapses the next day.
                    return (SubscriptionPeriodTo >= System.DateTime.Now.Date);
                }
        }
        
        public void WriteToLicFile(string FilePath)
        {
            System.IO.File.WriteAllBytes(FilePath, LicenseKey);
        }

        /// <summary>
        /// Returns null when the file is missing, when the decoded text is empty, or when reading,
        /// decoding or deserializing throws, because every exception is swallowed; the LicenseNo
        /// argument is the key passed to DeserializerBytes, matching the written object's own
        /// LicenseNo that WriteToLicFile used.
        /// </summary>
        public static LicenseSetting LoadFromLicFile(string LicenseNo, string FilePath)
        {
            //ライセンスファイルを読み込んで、ライセンスキーに格納する
            try
            {
                if (System.IO.File.Exists(FilePath))
                {
                    string licenseXml = EncryptionUtil.DeserializerBytes(System.IO.File.ReadAllBytes(FilePath), LicenseNo);


                    if (!string.IsNullOrEmpty(licenseXml))
                    {
                        return (LicenseSetting)DataIntegratorUtils.DeserializeObject(new LicenseSetting().GetType(), licenseXml);
                    }
                }
            }catch(Exception)
            {
            
            }


            return null;
        }


        // ライセンス番号
        public string LicenseNo { get; set; }

        // ライセンス所持者 (会社名)
        public string Licensee { get; set; }

        // ライセンス数
        public int TotalLicenses { get; set; }

        // サブスクリプション（支払った）期間：開始
        public DateTime SubscriptionPeriodFrom { get; set; }

        // サブスクリプション（支払った）期間：終了
        public DateTime SubscriptionPeriodTo { get; set; }

        // ライセンス発行日
        public DateTime IssueDate { get; set; }

        private string BytetoString(byte[] b)
        {
            string wk = string.Empty;
            foreach (var x in (byte[])b)
            {
                Console.Write("{0:X2} ", x);
                wk += string.Format("{0:X2}", x);
            }
            return wk;
        }

        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        public LicenseSetting Clone()
        {
            return (LicenseSetting)this.MemberwiseClone();
        }

        /// <summary>
        /// 12桁の英数字ベース文字列(A-Z,0-9)にチェック文字(A-Z)を付加し、
        /// 16桁のライセンスコードを生成する。
        /// </summary>
        /// <param name="base12">12桁の英数字文字列</param>
        /// <returns>16桁ライセンスコード</returns>
        public static string Create16(string base12)
        {
            // Null, empty or non-alphanumeric input throws ArgumentException before it is
            // uppercased.
            if (!IsBase36(base12))
                throw new ArgumentException("英数字(0-9,A-Z)を指定してください。", nameof(base12));

            base12 = base12.ToUpperInvariant();
            string working = base12;

            // The count comes from the input length: 12 characters get 4 check letters, 10 get 6,
            // and 16 or more get none. Each new letter is computed over the whole working string,
            // including earlier check letters.
            for (int i = 0; i < (16 - base12.Length); i++)
            // ループを文字数分回してチェック文字を生成
            {
                working += ComputeCheckChar(working).ToString();
            }

            return working;
        }

        /// <summary>
        /// 16桁のライセンスコードのチェック文字が正しいかを判定する。
        /// </summary>
        /// <param name="serial16">16桁ライセンスコード</param>
        /// <returns>正しい場合true</returns>
        public static bool Validate16(string serial16)
        {
            // IsBase36 runs first, so null returns false instead of throwing.
            if (!IsBase36(serial16) || serial16.Length != 16) return false;

            serial16 = serial16.ToUpperInvariant();    // 必ず大文字化しておく
            string working;
            char resultChar;
            

            // 先頭12桁から順に、4回別の中間ワークを作りチェック文字を生成して判定
            working = serial16.Substring(0, 12);
            // Each step recomputes the next check letter from a prefix already proven equal to the
            // code, so a mismatch in any of the last four characters returns false at once.
            resultChar = ComputeCheckChar(working);
            working += resultChar.ToString();
            if (serial16[12] != working[12])
                return false;

            working = working.Substring(0, 13) + ComputeCheckChar(working).ToString();
            if (serial16[13] != working[13]) return false;

            working = working.Substring(0, 14) + ComputeCheckChar(working).ToString();
            if (serial16[14] != working[14]) return false;

            working = working.Substring(0, 15) + ComputeCheckChar(working).ToString();
            if (serial16[15] != working[15]) return false;

            return true;
        }

        /// <summary>
        /// 文字列のチェック文字を計算して返す
        /// </summary>
        /// <param name="s">チェック文字を付与したい文字列</param>
        /// <returns>チェック文字(A〜Z)</returns>
        private static char ComputeCheckChar(string s)
        {
            int sum = 0;              // 桁の重み付け累積値
            bool doubleFlag = true; // trueの桁は重みを2倍にする

            // Walks from the rightmost character leftwards and doubles every other value, starting
            // with the rightmost; for "A1", '1' is doubled to 2 and 'A' adds 10, giving a sum of
            // 12.
            for (int i = s.Length - 1; i >= 0; i--)
            // 右端から走査
            {
                int value = CharToVal(s[i]); // 0-35

                if (doubleFlag)
                // 重み付けの2倍を行うかの判定
                {
                    int doubled = value * 2;
                    // Folds a doubled value into its quotient plus its remainder by 26: 'Z' is 35,
                    // doubled to 70, which gives 2 + 18 = 20.
                    value = doubled / Radix + doubled % Radix;
                }

                sum += value; // 重みをトータルに足す
                doubleFlag = !doubleFlag; // 2倍旗を反転
            }

            // With a sum of 12 this gives (26 − 12) % 26 = 14, the letter 'O'; the outer modulus
            // maps a sum divisible by 26 to 0 ('A') rather than the out-of-range 26.
            int checkVal = (Radix - (sum % Radix)) % Radix; // 26で余りをとり差分を求める
            return Alphabet[checkVal]; // 該当する文字を返す
        }

        /// <summary>
        /// 文字から36進数値(0-35)へ変換
        /// </summary>
        /// <param name="c">大文字０ー９と大文字アルファベット</param>
        /// <returns>0-35</returns>
        private static int CharToVal(char c)
        {
            c = char.ToUpperInvariant(c);
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
            throw new ArgumentException("英数字(0-9,A-Z)のみ使用できます。");
        }

        /// <summary>
        ///対象の値が36進数で正しいかを判定
        /// </summary>
        /// <param name="s">大文字０ー９と大文字アルファベット以外に小文字も含める</param>
        /// <returns>36進数で正しいかの判定値</returns>
        private static bool IsBase36(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                bool ok = (ch >= '0' && ch <= '9') ||
                            (ch >= 'A' && ch <= 'Z') ||
                            (ch >= 'a' && ch <= 'z');
                if (!ok) return false;
            }
            return true;
        }
    }
}
