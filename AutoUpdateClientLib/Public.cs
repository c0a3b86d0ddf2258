/*
 * Gives the folder for temporary update files and creates it the first time it's missing.
 */
using System.Windows.Forms;
using System.IO;

namespace AutoUpdateClientLib
{
    public class Public
    {
        public static string GetTempUpdateFilePath
        {
            get
            {
                // This is a relative path, so it resolves against the process's current working
                // directory.
                string tempDir = "TempUpdateFile"; 
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
                return tempDir;
            }
        }
    }
}
