using System.Collections.Generic;
using System.Drawing;

namespace MMSimulatorModule
{
    /// <summary>
    /// One animation frame: a background image with materials drawn over it in list order.
    /// MobileScreen puts null entries in the list to keep a layer's slot when it is hidden.
    /// </summary>
    public class PPCFrame
    {
        public int ZIndex { get; set; }

        public List<PPCMaterial> Materials
        {
            get { return materials; }
            set { materials = value; }
        }
        private List<PPCMaterial> materials = new List<PPCMaterial>();

        public Image BackgroundImage { get; set; }

        public object Tag { get; set; }
    }
}
