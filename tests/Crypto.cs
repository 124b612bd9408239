/*
 * Produces the encrypted and marshalled forms that the site's decoders expect. AES runs in ECB
 * mode with zero padding and returns raw bytes or Base64. DES uses zero padding, with its key also
 * serving as the IV. A struct's unmanaged layout is returned as bytes.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace SyraZo.Tests
{
    /// <summary>
    /// Encodes test data the way the venue clients do, with the keys of the site's Web.config.
    /// </summary>
    public static class Crypto
    {
        public static byte[] AesBytes(byte[] data)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                // The AesKey setting's UTF-8 bytes are the key, so the setting must come to 16, 24
                // or 32 bytes.
                aes.Key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["AesKey"]);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.Zeros;
                return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static string AesText(string text)
        {
            return Convert.ToBase64String(AesBytes(Encoding.UTF8.GetBytes(text)));
        }

        public static string Des(string text)
        {
            // The DesKey setting must give exactly 8 UTF-8 bytes, because it is used both as the
            // key and as the IV.
            byte[] key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["DesKey"]);
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (var des = DES.Create())
            {
                des.Padding = PaddingMode.Zeros;
                return Convert.ToBase64String(des.CreateEncryptor(key, key).TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static byte[] StructBytes(object value)
        {
            // The array and the unmanaged buffer both take the struct's marshalled size, and the
            // finally frees the buffer even if marshalling throws.
            byte[] bytes = new byte[Marshal.SizeOf(value)];
            IntPtr buffer = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.StructureToPtr(value, buffer, false);
                Marshal.Copy(buffer, bytes, 0, bytes.Length);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
