/*
 * Tile for one scene-change effect. It shows the effect plugin's icon, and while the pointer is
 * over it, replaces the icon with the effect's name, wrapped to the tile width and centered.
 * LoadFromEChangeSenceEffect binds the entity and takes the icon and text from the plugin that the
 * creator returns for it. The entity is kept so that the select dialog and the scenes can read it
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Controls;
using ModuleCreator;
using GlobalPublic;
namespace BelveVo
{
    /// <summary>
    /// 场景切换特效
    /// </summary>
    public class SEChangeSenceEffect : DUIPictureBox
    {
        bool isMouseEnter = false;

        public SEChangeSenceEffect()
        {
            this.Border.BorderWidth = 1;
        }

        internal EChangeSenceEffect eChangeSenceEffect;
        /// <summary>
        /// Also clears the hover flag, so a reloaded tile starts by showing its icon.
        /// </summary>
        public void LoadFromEChangeSenceEffect(EChangeSenceEffect eChangeSenceEffect)
        {
            this.eChangeSenceEffect = eChangeSenceEffect;
            var plugin =ModuleCreator.ChangeSenceEffectsCreator.GetIChangeSenceEffectsPlugin(eChangeSenceEffect);
            this.Image = plugin.Icon;
            this.Text = plugin.Text;
            this.isMouseEnter = false;
        }

        public override bool CanFocus
        {
            get { return false; }
        }

        public override bool CanMouseThrough
        {
            get { return true; }
        }

        public override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            isMouseEnter = true;
            this.Invalidate();
        }

        public override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            isMouseEnter = false;
            this.Invalidate();
        }

        public override void OnPaint(PaintEventArgs e)
        {
            if (isMouseEnter)  //鼠标进入,文字是否全部显示
            {
                // Wraps by single characters, not by words. Each character is measured on its own
                // and added to the current line until the running width would pass the tile width.
                // That closes the line, and the same character is tried again on a new one.
                List<string> text = this.Text.Select(n => n.ToString()).ToList();
                List<Size> size = text.Select(n => TextRenderer.MeasureText(n, this.Font)).ToList();

                List<string> newtext = new List<string>();

                string currString = "";
                int currWidth = 0;
                while (size.Count > 0)
                {
                    currWidth += size[0].Width;
                    if (currWidth > this.Width)
                    {
                        newtext.Add(currString);
                        currString = "";
                        currWidth = 0;
                    }
                    else
                    {
                        currString += text[0];
                        size.RemoveAt(0);
                        text.RemoveAt(0);
                        // After the last character the partial line is flushed, so an empty Text
                        // gives no lines and draws nothing.
                        if (size.Count == 0)
                        {
                            newtext.Add(currString);
                            currString = "";
                            currWidth = 0;
                        }
                    }
                }

                int height = newtext.Sum(n => TextRenderer.MeasureText(n, this.Font).Height);

                // Centers the block vertically, or starts at the top if the text is taller than
                // the tile. Two 12-high lines in a 50-high tile start at Y 13.
                int lastHeight = Math.Max(0, this.Height - height) / 2;
                newtext.ForEach(n =>
                {
                    var length = TextRenderer.MeasureText(n, this.Font);
                    e.Graphics.DrawString(n, this.Font, Brushes.Black, new PointF((this.Width - length.Width) / 2, lastHeight));
                    lastHeight += length.Height;
                });
            }
            else
            {
                // Only the state without hover draws the base picture, so the icon is hidden while
                // the name shows.
                base.OnPaint(e);
            }

            
        }
    }
}
