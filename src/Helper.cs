using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;

namespace Ec_Link
{
    /// <summary>
    /// A helper class
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Convert a string with hex values to bitmap
        /// </summary>
        /// <param name="imgStr"></param>
        /// <returns></returns>
        public static BitmapImage GetBitmap(string imgStr)
        {
            char[] delim = { '-' };
            byte[] imgByte = imgStr.Split(delim)
                            .Select(b => Convert.ToByte(b, 16))
                            .ToArray();

            using (var stream = new MemoryStream(imgByte))
            {
                using var bitmap = new System.Drawing.Bitmap(stream);
                bitmap.MakeTransparent(System.Drawing.Color.White);

                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                    var image = new BitmapImage();
                    image.BeginInit();
                    ms.Seek(0, SeekOrigin.Begin);
                    image.StreamSource = ms;
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                    image.Freeze();

                    return image;
                }
            }
        }

        /// <summary>
        /// Trims the EEPROM device name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string TrimName(char[] name)
        {
            var orgName = new string(name);
            int end = orgName.IndexOf('\0');
            return end < 0 ? orgName : orgName.Substring(0, end);
        }

        /// <summary>
        /// Get file bytes to byteArray
        /// </summary>
        /// <param name="input">Accepts file stream</param>
        /// <returns></returns>
        public static byte[] ReadFully(this Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Gets the last moded time and gets first 4 bytes
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static uint GetFileModTimeInTicks(string filePath)
        {
            long ticks = File.GetLastWriteTime(filePath).ToFileTime();
            return (uint)(ticks & 0xFFFFFFFF);
        }
    }
}
