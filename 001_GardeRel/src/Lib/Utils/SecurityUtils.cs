/*
 * Encrypts and decrypts bytes and UTF-8 strings with Rijndael, using a key and IV derived from a
 * password supplied by a native library and a fixed salt. FileManager.SaveTextFile calls
 * EncryptBase64 and LoadTextFile calls DecryptBase64, so both sides must derive identical key
 * material.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Lib.Utils
{
    public class SecurityUtils
    {
        #region Native_libraries

        /// <summary>
        /// Declared with the Cdecl convention; GetPassword reads the returned pointer as an ANSI
        /// string.
        /// </summary>
        [DllImport("FendelorNative.dll", EntryPoint = "get_password", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr get_password();

        private static string GetPassword()
        {
            return Marshal.PtrToStringAnsi(get_password());
        }

        #endregion

        public static byte[] Encrypt(byte[] clearBytes)
        {
            // Successive GetBytes calls continue one derived byte stream. Taking 32 bytes for the
            // key and then 16 for the IV, in this order, is what lets Decrypt rebuild the same
            // pair.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(GetPassword(), Encoding.UTF8.GetBytes("SALT_PLACEHOLDER"));

            return Encrypt(clearBytes,
                    pdb.GetBytes(32), pdb.GetBytes(16));
        }

        /// <summary>
        /// A 32-byte key selects a 256-bit key, and the 16-byte IV matches Rijndael's default
        /// 128-bit block.
        /// </summary>
        private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream flushes the final padded block; reading ms before this
            // point would miss it.
            cs.Close();
            return ms.ToArray();
        }

        public static byte[] Decrypt(byte[] cipherData)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(GetPassword(), Encoding.UTF8.GetBytes("SALT_PLACEHOLDER"));

            return Decrypt(cipherData,
                     pdb.GetBytes(32), pdb.GetBytes(16));
        }

        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            // Wrong key material or damaged input surfaces as CryptographicException, which
            // LoadTextFile catches before it tries plain Base64.
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            return ms.ToArray();
        }

        public static string EncryptBase64(string plainText)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText)));
        }

        public static string DecryptBase64(string base64EncodedData)
        {
            byte[] base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            base64EncodedBytes = Decrypt(base64EncodedBytes);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
