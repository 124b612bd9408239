using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace SyraZo.Common
{
    /// <summary>
    /// The encoding of the stored amounts (sPresent, sMoney, sDeposit): DES in CBC mode with zero padding, the
    /// appSettings value DesKey serving as key and IV.
    /// </summary>
    public static class DesHelper
    {
        /// <summary>Base64 text in, text out, padding zeros kept.</summary>
        public static string DesDecrypt(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            byte[] key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["DesKey"]);
            using (var des = DES.Create())
            {
                des.Padding = PaddingMode.Zeros;
                using (ICryptoTransform decryptor = des.CreateDecryptor(key, key))
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
