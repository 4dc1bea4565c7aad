/*
 * Provides string helpers: DES decryption of Base64 text with a key and IV both derived from a
 * password through SHA-1, a reversible per-character XOR, and a Base64 SHA-1 digest. NormalizeKey
 * and DeriveBytes only turn the password into DES key material.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace solroRio.DataReports
{
      public class TextCipher
      {
            private static string padChars;

            static TextCipher()
            {
                  padChars = "KEY_PADDING_PLACEHOLDER";
            }

            /// <summary>
            /// The password is forced to 8 characters and hashed. The first KeySize/8 bytes of the
            /// 20-byte SHA-1 digest, 8 for DES, become both key and IV. Decrypted bytes are read as
            /// UTF-8 and cut to at most length characters, and invalid Base64 or padding throws.
            /// </summary>
            public static string DecryptText(string sKey, string encrypted, int length)
            {
                  DESCryptoServiceProvider descryptoServiceProvider = new DESCryptoServiceProvider();
                  MemoryStream memoryStream = new MemoryStream();
                  sKey = TextCipher.NormalizeKey(sKey);
                  descryptoServiceProvider.Key = TextCipher.DeriveBytes(sKey, descryptoServiceProvider.KeySize / 8);
                  descryptoServiceProvider.IV = TextCipher.DeriveBytes(sKey, descryptoServiceProvider.KeySize / 8);
                  byte[] buffer = Convert.FromBase64String(encrypted);
                  CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, descryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Write);
                  cryptoStream.Write(buffer, 0, buffer.Length);
                  cryptoStream.FlushFinalBlock();
                  Encoding utF8 = Encoding.UTF8;
                  byte[] array = memoryStream.ToArray();
                  memoryStream.Close();
                  string s = utF8.GetString(array);
                  s = s.Length > length ? s.Substring(0, length) : s;
                  return s;
            }

            private static string NormalizeKey(string sKey)
            {
                  // Keys longer than 8 characters are truncated. Shorter ones are filled from
                  // padChars at the same positions, so a 3-character key gains padChars[3] through
                  // padChars[7].
                  sKey = sKey.Length > 8 ? sKey.Substring(0, 8) : sKey;
                  if (sKey.Length < 8)
                  {
                        for (int index = sKey.Length; index < 8; ++index)
                              sKey += TextCipher.padChars[index];
                  }
                  return sKey;
            }

            private static byte[] DeriveBytes(string text, int count)
            {
                  SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider();
                  byte[] bytes = Encoding.UTF8.GetBytes(text);
                  byte[] destinationArray = cryptoServiceProvider.ComputeHash(bytes);
                  byte[] destinationArray1 = new byte[count];
                  Array.Copy(destinationArray, 0, destinationArray1, 0, count);
                  return destinationArray1;
            }

            public static string XorText(string s)
            {
                  int length = s.Length;
                  StringBuilder stringBuilder = new StringBuilder(s.Length);
                  for (int index = 0; index < length; ++index)
                        stringBuilder.Append((char)(s[index] ^ 129));
                  return stringBuilder.ToString();
            }

            /// <summary>
            /// Null or empty input returns an empty string. Otherwise the result is the 20-byte
            /// SHA-1 of the UTF-8 bytes, written as 28 Base64 characters.
            /// </summary>
            public static string HashToBase64(string s)
            {
                  if (TextCipher.IsNullOrEmpty(s))
                        return string.Empty;
                  else
                        return Convert.ToBase64String(new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(s)));
            }

            public static bool IsNullOrEmpty(string s)
            {
                  if (s == null || s.Length == 0)
                        return true;
                  else
                        return false;
            }

            public TextCipher()
            {
            }
      }
}
