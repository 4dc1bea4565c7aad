namespace solroRio.DataReports
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Gives methods to decrypt and hash
    /// passwords and configuration file information.
    /// </summary>
    public class TextCipher
    {
        #region Constants

        // Base constant to add some salt to the passwords
        private static string basestring = "<salt-placeholder>";

        #endregion

        #region Methods

        #region Encrypt/Decrypt Methods

        /// <summary>
        /// This function decrypts a Base64 string that was encrypted with DES
        /// </summary>
        /// <param name="pass">Key or Password to enable decryption. If you use the 
        /// same one with which it was encrypted, then the decryption will be colect.
        ///</param>
        /// <param name="str">String to be decrypted</param>
        /// <param name="n">Length of characters to return after decrypted, normaly 
        /// the length of the original string before encryption</param>
        /// <returns>decripted string</returns>
        public static string Decrypt(string pass, string str, int n)
        {
            DESCryptoServiceProvider kProviderDES = new DESCryptoServiceProvider();
            MemoryStream objMemoryStream = new MemoryStream();
            pass = StringKey(pass);
            // KeySize is 64 bits, so 64 / 8 = 8 bytes. Key and IV are both the first 8 bytes of
            // the SHA-1 of the padded password, and the encrypting side must derive them the same
            // way.
            kProviderDES.Key = keyIv(pass, kProviderDES.KeySize / 8);
            kProviderDES.IV = keyIv(pass, kProviderDES.KeySize / 8);
            // Throws FormatException if str is not valid Base64.
            byte[] arByte = Convert.FromBase64String(str);
            CryptoStream objCryptoStream = new CryptoStream(objMemoryStream, kProviderDES.CreateDecryptor(), CryptoStreamMode.Write);
            objCryptoStream.Write(arByte, 0, arByte.Length);
            // Throws CryptographicException if the final padding is invalid, which a wrong key
            // typically causes.
            objCryptoStream.FlushFinalBlock();
            Encoding encForma = Encoding.UTF8;
            byte[] arBytesSalida = objMemoryStream.ToArray();
            objMemoryStream.Close();

            string val_out = encForma.GetString(arBytesSalida) as string;

            // n caps the result in characters. For example, 10 decrypted characters with n = 6
            // return the first 6, and shorter output is returned whole. A negative n makes
            // Substring throw.
            val_out = val_out.Length > n ? val_out.Substring( 0, n ) : val_out;
            return val_out;
        }

        /// <summary>
        /// DES encryption needs a 8 character key
        /// to work with.  This fuction complements 
        /// encryption key with aditional characters if it is shorter
        /// than 8
        /// </summary>
        private static string StringKey(string key)
        {
            //first truncate key to 8 characters if its too long.
            key = key.Length > 8 ? key.Substring(0, 8) : key;

            //if its still not long enough, add characters from the 
            //basestring
            if (key.Length < 8)
            {
                // Pads from basestring at the same positions: a 5-character key takes characters
                // 5, 6 and 7. basestring must hold at least 8 characters. A null key throws on
                // Length.
                for (int i = key.Length; i < 8; i++)
                {
                    key += basestring[i].ToString();
                }

            }
            return key;
        }

        private static byte[] keyIv(string sKey, int n)
        {
            SHA1CryptoServiceProvider hProvider = new SHA1CryptoServiceProvider();
            byte[] bSKey = System.Text.Encoding.UTF8.GetBytes(sKey);
            byte[] bSKeyHash = hProvider.ComputeHash(bSKey);
            byte[] bSKeyResult = new byte[n];
            // n must not exceed 20, the SHA-1 length, or Array.Copy throws.
            System.Array.Copy(bSKeyHash, 0, bSKeyResult, 0, n);
            return bSKeyResult;
        }

        /// <summary>
        /// For simple encryption, just use an
        /// xor operation and 0X81
        /// </summary>
        public static string XorWithMask(string s)
        {
            int length = Convert.ToInt32(s.Length);
            StringBuilder espresion = new StringBuilder(s.Length);
            for (int i = 0; i < length; i++)
            {
                // XOR with 0x81 is its own inverse, so applying it twice returns the input. For
                // example, 'A' (0x41) becomes 0xC0.
                espresion.Append((char)(s[i] ^ 0X81));
            }
            return espresion.ToString();
        }

        /// <summary>
        /// Returns a simple SHA1 hash of a password, in Base64.
        /// </summary>
        public static string HashToBase64(string s)
        {
            // Null and empty both give an empty string, not the hash of zero bytes.
            if (IsEmpty(s)) return string.Empty;

            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(s)));
        }

        /// <summary>
        /// Returns true if the string is empty or null.
        /// </summary>
        public static bool IsEmpty(string s)
        {
            return ((s == null || s.Length == 0));
        }
        #endregion

        #endregion
    }
}
