// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Collection;
using DirectUI.Core;

namespace DirectUI.Controls
{
    /// <summary>
    /// A 20-pixel bar docked at the top, its items square buttons in a row from the left.
    /// </summary>
    public class DUIToolBar : DUIControl
    {
        public DUIToolBar()
        {
            Height = 20;
            Dock = DockStyle.Top;
            Border.BorderWidth = 0;
            Items = new DUIToolBarItemCollection(this);
        }

        public DUIToolBarItemCollection Items { get; private set; }
    }

    public class DUIToolBarItemCollection : ItemCollection<DUIToolBar, DUIToolBarItem>
    {
        private const int space = 2;

        public DUIToolBarItemCollection(DUIToolBar owner)
            : base(owner)
        {
        }

        public override void Add(DUIToolBarItem item)
        {
            item.X = space + Count * (owner.Height - space);
            item.Y = space;
            item.Width = item.Height = owner.Height - space * 2;
            owner.DUIControls.Add(item);
            base.Add(item);
        }
    }

    /// <summary>
    /// A toolbar button showing its Image.
    /// </summary>
    public class DUIToolBarItem : DUIButton
    {
        public DUIToolBarItem()
        {
            Border.BorderWidth = 0;
        }

        public Image Image { get; set; }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, ClientRectangle);
            }
        }
    }
}
