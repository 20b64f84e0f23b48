/*
 * Encrypts strings to Base64 text and decrypts them back with Rijndael in CBC mode and zero
 * padding. The string overloads turn key and IV into bytes with ASCII and forward to the
 * byte-array overloads, so those strings must encode to sizes the cipher accepts (16, 24 or 32
 * bytes for the key, 16 for the IV at the default 128-bit block). Encryption writes through a
 * StreamWriter into a CryptoStream over a MemoryStream, and decryption reads the same chain in
 * reverse and strips the zero bytes the padding added.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace SolvoTix
{
    public static class CCrypt
    {
        public static string GetCrypted(string str, string pKey, string pIv)
        {
            var encording = Encoding.ASCII;
            // ASCII gives one byte per character, so a 16-character key yields a 16-byte key; any
            // non-ASCII character becomes '?'.
            byte[] rijnKey = encording.GetBytes( pKey );
            byte[] rijnIV = encording.GetBytes( pIv );
            return GetCrypted( str, rijnKey, rijnIV );
        }

        public static string GetCrypted(string str, byte[] rijnKey, byte[] rijnIV)
        {
            string encrypted;
            RijndaelManaged rijn = new RijndaelManaged();
            rijn.Mode = CipherMode.CBC;
            // Zero padding fills the last block with 0 bytes, e.g. a 5-character ASCII string
            // becomes one 16-byte block, and GetDecrypted trims those zeros back off.
            rijn.Padding = PaddingMode.Zeros;

            using(MemoryStream msEncrypt = new MemoryStream())
            {
                using(ICryptoTransform encryptor = rijn.CreateEncryptor( rijnKey, rijnIV ))
                {
                    using(CryptoStream csEncrypt =
                        new CryptoStream( msEncrypt, encryptor, CryptoStreamMode.Write ))
                    {
                        using(StreamWriter swEncrypt = new StreamWriter( csEncrypt ))
                        {
                            swEncrypt.Write( str );
                            swEncrypt.Close();
                        }
                        csEncrypt.Close();
                    }
                }
                // The buffer is read only after the CryptoStream has been closed, because closing
                // flushes the final padded block into it.
                encrypted = Convert.ToBase64String( msEncrypt.ToArray() );
                msEncrypt.Close();
            }
            rijn.Clear();
            rijn = null;
            return encrypted;
        }

        public static string GetDecrypted(string data, string pKey, string pIv)
        {
            var encording = Encoding.ASCII;
            byte[] rijnKey = encording.GetBytes( pKey );
            byte[] rijnIV = encording.GetBytes( pIv );
            return GetDecrypted( data, rijnKey, rijnIV );
        }

        public static string GetDecrypted(string data, byte[] rijnKey, byte[] rijnIV)
        {
            try
            {
                string result;
                RijndaelManaged rijn = new RijndaelManaged();
                rijn.Mode = CipherMode.CBC;
                rijn.Padding = PaddingMode.Zeros;

                // Invalid Base64 throws here and a key or IV of the wrong size throws in
                // CreateDecryptor; both land in the catch below.
                byte[] cipher = Convert.FromBase64String( data );
                ICryptoTransform decryptor = rijn.CreateDecryptor( rijnKey, rijnIV );

                using(MemoryStream msDecrypt = new MemoryStream( cipher ))
                {
                    using(CryptoStream csDecrypt =
                        new CryptoStream( msDecrypt, decryptor, CryptoStreamMode.Read ))
                    {
                        using(StreamReader srDecrypt = new StreamReader( csDecrypt ))
                        {
                            result = srDecrypt.ReadToEnd();
                            srDecrypt.Close();
                        }
                        csDecrypt.Close();
                    }
                    msDecrypt.Close();
                }

                decryptor = null;
                cipher = null;
                rijn = null;

                // Trimming '\0' removes the zero padding, and a plaintext that itself ended in NUL
                // characters loses them as well.
                return result.TrimEnd( '\0' );
            }
            catch(Exception e)
            {
                // Any failure is logged through CDebug and reported as null instead of an
                // exception, so callers have to check for null.
                CDebug.LogError( "CCrypt.GetDecrypted ERROR\n" + e.Message );
                return null;
            }
        }
    }
}
