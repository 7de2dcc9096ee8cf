/*
 * Encrypts and decrypts strings for an account using two inputs: a per-member key stored as a
 * single sign-on user setting, and a hex MD5 digest of the account's CustomerRef. Both methods
 * return null for a null account or an empty input, and both derive the inputs the same way for a
 * given account.
 */
using System;
using System.Linq;
using System.Text;
using Uniquemail.SingleSignOn;
using Componax.ExtensionMethods;
using Componax.Utils;

namespace VelteVo.Accounts {
    public static class CryptoHelper {

        internal static string Decrypt(string data, Account account) {
            if (account == null || string.IsNullOrEmpty(data)) return null;
            return data.Decrypt(GetSSOUserKey(account.MemberID), GetHash(account.CustomerRef));
        }

        internal static string Encrypt(string data, Account account) {
            if (account == null || string.IsNullOrEmpty(data)) return null;
            return data.Encrypt(GetSSOUserKey(account.MemberID), GetHash(account.CustomerRef));
        }

        #region Misc.

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and writes each byte as two lowercase hex digits, giving
        /// 32 characters; a byte of 10 becomes "0a".
        /// </summary>
        private static string GetHash(string password) {
            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var bytes = System.Text.Encoding.UTF8.GetBytes(password);
            using (md5) bytes = md5.ComputeHash(bytes);

            var sb = new StringBuilder();
            foreach (var b in bytes) {
                sb.Append(b.ToString("x2").ToLower());
            }
            return sb.ToString();
        }

        /// <summary>
        /// The key is created and saved on first use, so later calls get the same one. A member
        /// with no SSO user yields a null key.
        /// </summary>
        private static string GetSSOUserKey(string memberID) {
            Uniquemail.SingleSignOn.User user = SSOHelper.GetUser(memberID);
            if (user == null) return null;
            string key = user.GetUserSetting("crypto-key");
            if (string.IsNullOrEmpty(key)) {
                key = PasswordHelper.GeneratePassword(32);
                user.SetUserSetting("crypto-key", key);
            }
            return key;
        }

        #endregion

    }

}
