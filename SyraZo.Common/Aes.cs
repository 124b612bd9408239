using System;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace SyraZo.Common
{
    /// <summary>
    /// The encoding of the member data the venue clients store: AES in ECB mode with zero padding, keyed by the
    /// appSettings value AesKey. Decrypted text keeps the padding zeros, which callers strip.
    /// </summary>
    public static class Aes
    {
        /// <summary>Base64 text in, text out.</summary>
        public static string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(text), ""));
        }

        /// <summary>An empty key means the configured one.</summary>
        public static byte[] Decrypt(byte[] data, string key)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key == "" ? ConfigurationManager.AppSettings["AesKey"] : key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.Zeros;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        /// <summary>Reads a sequential struct from its bytes; missing trailing bytes read as zero.</summary>
        public static object BytesToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(new byte[size], 0, buffer, size);
                Marshal.Copy(bytes, 0, buffer, Math.Min(size, bytes.Length));
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
