// Stand-in for the outside Common library, which is not in the repository: only the members
// the parts call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Common
{
    public static class Tools
    {
        /// <summary>
        /// Absolute paths of the files directly in the folder, in name order.
        /// </summary>
        public static List<string> GetFolderAllFiles(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFullPath).OrderBy(p => p, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// MD5 of the file's content, as lower-case hex.
        /// </summary>
        public static string GetFileMd5(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>
        /// A copy in memory that leaves the file unlocked; null for an empty path.
        /// </summary>
        public static Image CloneImage(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// Draws the whole image scaled into dest with an opacity from 0 to 1.
        /// </summary>
        public static void DrawImage(Graphics g, Image image, RectangleF dest, double opacity)
        {
            var matrix = new ColorMatrix { Matrix33 = (float)Math.Max(0, Math.Min(1, opacity)) };
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                g.DrawImage(image, Rectangle.Round(dest), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// A new unique string on every read.
        /// </summary>
        public static string GUID
        {
            get { return Guid.NewGuid().ToString(); }
        }
    }
}
