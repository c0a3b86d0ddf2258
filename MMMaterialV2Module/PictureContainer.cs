/*
 * Lays out fixed-size thumbnails in a scrollable grid that wraps to the container's width. The
 * nested collection keeps the owner's child controls in step with its items, so adding or removing
 * an item also adds or removes the drawn control. After each change, and when the owner resizes,
 * ResetLocation recomputes every position and renumbers ZIndex by list order.
 */
using System.Collections.Generic;
using System.Drawing;
using DirectUI.Core;
using DirectUI.Collection;

namespace MMMaterialV2Module
{
    public class PictureContainer : DUIScrollableControl
    {
        private PictureDisplayCollection pictures;

        public PictureDisplayCollection Pictures
        {
            get { return pictures; }
        }

        public PictureContainer()
        {
            this.BackColor = SystemColors.ControlDarkDark;

            this.pictures = new PictureDisplayCollection(this);
        }

        public class PictureDisplayCollection : ItemCollection<PictureContainer, PictureDisplay>
        {
            /// <summary>
            /// The gap in pixels is placed before the first column and between neighbours, so
            /// column c starts at c times 85 plus 5.
            /// </summary>
            private int space = 5;

            private Size pictureSize = new Size(80, 80);

            public PictureDisplayCollection(PictureContainer owner)
                : base(owner)
            {

            }

            /// <summary>
            /// Every item is forced to 80x80 and numbered with its index-to-be, then registered
            /// with the owner so that it is drawn.
            /// </summary>
            public override void Add(PictureDisplay item)
            {
                item.Width = pictureSize.Width;
                item.Height = pictureSize.Height;
                item.ZIndex = Count;

                this.owner.DUIControls.Add(item);

                base.Add(item);

                owner.Resize += (s, e) =>
                    {
                        this.ResetLocation();
                    };

                this.ResetLocation();
            }

            public override void Remove(PictureDisplay item)
            {
                this.owner.DUIControls.Remove(item);
                base.Remove(item);

                this.ResetLocation();
            }

            public override void RemoveAt(int index)
            {
                this.Remove(this[index]);
            }

            public override void Clear()
            {
                // This removes every control of the owner, not only the thumbnails, and does not
                // run ResetLocation.
                this.owner.DUIControls.Clear();
                base.Clear();
            }

            /// <summary>
            /// Columns fit as many 85-px cells as the width minus one gap allows, with at least
            /// one. For a 200-px owner: (200-5)/85 gives 2 columns. Anything narrower than 90 px
            /// gets a single column.
            /// </summary>
            public void ResetLocation()
            {
                //一个图片框计算空间 5 80

                //设置显示的个数

                //当容器的一行可以显示N个图片时，横向个数为N，纵向为数量/N取整数倍加1倍，N=（容器宽度-间隔距离）/（图片宽度+间隔距离）

                int lineCount = this.owner.Width - space >= pictureSize.Width + space ? (this.owner.Width - space) / (pictureSize.Width + space) : 1;

                // Rows round up, so 5 pictures in 2 columns need 3 rows, and in the one-column
                // case every picture gets its own row.
                int rowCount = this.owner.Width - space >= pictureSize.Width + space ? (this.Count % lineCount == 0 ? this.Count / lineCount : this.Count / lineCount + 1) : this.Count;

                int width = lineCount * pictureSize.Width + (lineCount + 1) * space;

                int height = rowCount * pictureSize.Height + (rowCount + 1) * space;

                for (int i = 0; i < this.Count; i++)
                {
                    // lineCount columns a row, as the width above is laid out for.
                    int column = i % lineCount;

                    int row = i / lineCount;

                    // For 2 columns, picture 3 sits at column 1 and row 1, so X = 80 + 5*2 = 90
                    // and Y = 90.
                    this[i].X = column * pictureSize.Width + space * (column + 1);
                    this[i].Y = row * pictureSize.Height + space * (row + 1);

                    // ZIndex is rewritten to match list order on every layout.
                    this[i].ZIndex = i;
                }
            }
        }
    }
}
