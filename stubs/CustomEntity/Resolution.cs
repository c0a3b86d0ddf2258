// Stand-in for the outside CustomEntity library, which is not in the repository: only the
// members the parts call.
using System;
using System.Drawing;

namespace CustomEntity
{
    [Serializable]
    public class Resolution
    {
        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }
    }
}
