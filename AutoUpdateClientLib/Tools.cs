/*
 * Static helpers read a file's version, MD5-hash files or byte arrays, measure file length and
 * list every file under a folder. Both MD5 overloads format their result the same way, so a file's
 * hash can be compared as text with a hash of bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;

using System.Windows.Forms;
using SocketLib;
using SocketPackageLib;

namespace AutoUpdateClientLib
{
    public static class Tools
    {
        /// <summary>
        /// 通过文件路径读取版本
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetVersion(string filePath)
        {
            try
            {
                // FileVersion is null when the file has no version resource. Any exception, such
                // as a missing file, also returns the same fallback text.
                return FileVersionInfo.GetVersionInfo(filePath).FileVersion ?? "无版本号";
            }
            catch
            {
                return "无版本号";
            }
        }

        /// <summary>
        /// 通过文件计算MD5
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetMD5CheckNum(string filePath)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            // FileShare.ReadWrite lets this open a file that another process is still writing.
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] md5Info = md5.ComputeHash(file);
                // BitConverter gives text like "9E-10-7D"; removing the dashes leaves 32 uppercase
                // hex characters for a 16-byte digest.
                return BitConverter.ToString(md5Info).Replace("-", "");
            }
        }

        /// <summary>
        /// 通过字节数组计算MD5
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string GetMD5CheckNum(byte[] bytes)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] md5Info = md5.ComputeHash(bytes);
            return BitConverter.ToString(md5Info).Replace("-", "");
        }

        public static long GetFileLength(string filePath)
        {
            // Unlike GetVersion, this throws if the file is missing or can't be opened.
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return file.Length;
            }
        }

        public static List<string> GetFilePathList(string filePath)
        {
            List<string> files = new List<string>();
            string[] dirs = Directory.GetDirectories(filePath);
            foreach (var item in dirs)
            {
                // Files in subfolders come first, depth-first, then the folder's own files. Every
                // path starts with the given filePath.
                files.AddRange(GetFilePathList(item));
            }
            files.AddRange(Directory.GetFiles(filePath));
            return files;
        }
    }
}
