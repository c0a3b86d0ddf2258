/*
 * Pairs a file path with its MD5. Setting FilePath rehashes the file at once, so the path must
 * point at a readable file at that moment.
 */
using Common;

namespace GlobalPublic
{
    public class EFileInfo
    {
        private string filePath = "";
        public string FilePath
        {
            get
            {
                return filePath;
            }

            set
            {
                filePath = value;
                fileMD5 = Tools.GetFileMd5(value);
            }
        }

        private string fileMD5 = "";
        public string FileMD5
        {
            get
            {

                return fileMD5;
            }
        }
    }
}
