/*
 * Describes one byte range of a file, with a flag for whether it's checked.
 */
namespace AutoUpdateClientLib
{
    public class FilePart
    {
        public int Size { get; set; }
        public long StartPosition { get; set; }
        public long EndPosition { get; set; }
        public bool Checked { get; set; }
    }
}
