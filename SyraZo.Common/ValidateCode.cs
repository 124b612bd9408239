/*
 * Makes a sign-in captcha in two steps. CreateValidateCode draws a random code from a fixed
 * alphabet, and CreateValidateGraphic renders that same string over silver noise lines into JPEG
 * bytes. Both methods share one static Random under a lock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SyraZo.Common
{
    /// <summary>
    /// The sign-in captcha: a random code and a JPEG picture of it.
    /// </summary>
    public class ValidateCode
    {
        private const string Characters = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private static readonly Random random = new Random();

        public string CreateValidateCode(int length)
        {
            char[] code = new char[length];
            // Random is not thread-safe and this one is shared by every instance, so each draw is
            // serialized.
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code[i] = Characters[random.Next(Characters.Length)];
                }
            }
            return new string(code);
        }

        public byte[] CreateValidateGraphic(string code)
        {
            // Width is 16 pixels per character plus a 12-pixel margin, so a four-character code
            // gives a 76 by 28 image.
            using (Bitmap image = new Bitmap(code.Length * 16 + 12, 28))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(Color.White);
                lock (random)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        g.DrawLine(Pens.Silver, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                    }
                }
                // The lines are drawn first so the text sits on top of them.
                g.DrawString(code, font, Brushes.DarkBlue, 4, 3);
                image.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}
