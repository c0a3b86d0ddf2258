/*
 * Black strip that draws four navigation icons (first, previous, next, last) at its right edge and
 * raises a matching event when one is clicked. The four region properties compute each 14x12 icon
 * rectangle from the current client size on every read, so painting and hit-testing agree after a
 * resize. The images are loaded from embedded resources once per instance, when the field
 * initializers run.
 */
using DirectUI.Core;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BelveVo
{
    public class OperaPanel : DUIControl
    {
        Image imagefirst = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.first.png"));
        Image imagelast = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.last.png"));
        Image imageprevious = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.previous.png"));
        Image imagenext = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.next.png"));

        private SynchronizationContext synchronizationContext;

        Rectangle FirstRegion
        {
            get
            {
                Size iconSize = new Size(14, 12);
                // Icons are laid out right to left with 15 pixels after each. In a 200-wide panel,
                // Last starts at X 171, Next at 142, Previous at 113 and First at 84. The Y
                // centers the 12-pixel height, so a 30-high panel gives Y 9.
                return new Rectangle(this.ClientSize.Width - iconSize.Width - 15 - LastRegion.Width - 15 - NextRegion.Width - 15 - PreviousRegion.Width - 15,
                      (this.ClientSize.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
            }
        }

        Rectangle LastRegion
        {
            get
            {
                Size iconSize = new Size(14, 12);
                return new Rectangle(this.ClientSize.Width - iconSize.Width - 15,
                     (this.ClientSize.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
            }
        }

        Rectangle PreviousRegion
        {
            get
            {
                Size iconSize = new Size(14, 12);
                return new Rectangle(this.ClientSize.Width - iconSize.Width - 15 - LastRegion.Width - 15 - NextRegion.Width - 15,
                      (this.ClientSize.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
            }
        }

        Rectangle NextRegion
        {
            get
            {
                Size iconSize = new Size(14, 12);
                return new Rectangle(this.ClientSize.Width - iconSize.Width - 15 - LastRegion.Width - 15,
                     (this.ClientSize.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
            }
        }

        /// <summary>
        /// These Action events carry no arguments; a subscriber learns only which button was hit.
        /// </summary>
        public event Action FirstClick;

        /// <summary>
        /// Raises FirstClick only when a handler is attached; the other three raisers follow the
        /// same pattern.
        /// </summary>
        protected virtual void OnFirstClick()
        {
            if (this.FirstClick != null)
            {
                this.FirstClick();
            }
        }

        public event Action LastClick;

        protected virtual void OnLastClick()
        {
            if (this.LastClick != null)
            {
                this.LastClick();
            }
        }

        public event Action PreviousClick;

        protected virtual void OnPreviousClick()
        {
            if (this.PreviousClick != null)
            {
                this.PreviousClick();
            }
        }

        public event Action NextClick;

        protected virtual void OnNextClick()
        {
            if (this.NextClick != null)
            {
                this.NextClick();
            }
        }

        public OperaPanel()
        {
            this.synchronizationContext = SynchronizationContext.Current;
            this.BackColor = Color.Black;
        }

      

        /// <summary>
        /// The panel reports that it takes no focus and that the mouse passes through; the effect
        /// tiles use the same pair of overrides.
        /// </summary>
        public override bool CanFocus
        {
            get { return false; }
        }

        public override bool CanMouseThrough
        {
            get { return true; }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawImage(imagefirst, this.FirstRegion);
            e.Graphics.DrawImage(imagelast, this.LastRegion);
            e.Graphics.DrawImage(imageprevious, this.PreviousRegion);
            e.Graphics.DrawImage(imagenext, this.NextRegion);
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The four rectangles never overlap, so one click raises at most one event, and a
            // click outside all of them raises none.
            if (this.FirstRegion.Contains(e.Location))
            {
                OnFirstClick();
            }

            if (this.LastRegion.Contains(e.Location))
            {
                OnLastClick();
            }

            if (this.PreviousRegion.Contains(e.Location))
            {
                OnPreviousClick();
            }

            if (this.NextRegion.Contains(e.Location))
            {
                OnNextClick();
            }
        }

    }
}
