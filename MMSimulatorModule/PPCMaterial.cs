using System.Drawing;

namespace MMSimulatorModule
{
    /// <summary>
    /// A placed image. It holds position and size as four virtual floats, and Location, Size and
    /// Bounds are views over them. Setting Bounds therefore writes all four, and overriding X
    /// through Height changes what the derived properties return. Opacity is a double that
    /// MobileScreen divides by 256 when drawing.
    /// </summary>
    public class PPCMaterial
    {
        public virtual float X { get; set; }

        public virtual float Y { get; set; }

        public virtual float Width { get; set; }

        public virtual float Height { get; set; }

        public virtual PointF Location
        {
            get { return new PointF(X, Y); }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public virtual SizeF Size
        {
            get { return new SizeF(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }

        public virtual RectangleF Bounds
        {
            get { return new RectangleF(Location, Size); }
            set
            {
                Location = value.Location;
                Size = value.Size;
            }
        }
        
        public Image Image { get; set; }

        public double Opacity { get; set; }

        public object Tag { get; set; }
    }
}
