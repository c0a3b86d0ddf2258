/*
 * Keeps the toolbar's colour buttons both in this list and among the owner's DUIControls. It sizes
 * each one to the bar and lays them out left to right after the two fixed buttons, and every
 * change repositions all items from their list index.
 */
using System.Collections.Generic;
using System.Linq;
using DirectUI.Collection;
using DirectUI.Core;

namespace BelveVo
{
    public class DUIToolBarItemCollection : ItemCollection<DUIToolBar, DUIToolBarItem>
    {
        int space = 2;

        public DUIToolBarItemCollection(DUIToolBar owner) : base(owner)
        {
        }

        public override void Add(DUIToolBarItem item)
        {
            item.Y = space;
            // Size follows the owner's height at the time of adding: 16 by 16 for a 20-pixel bar.
            item.Width = owner.Height - space * 2;
            item.Height = owner.Height - space * 2;
            

            owner.DUIControls.Add(item);
            base.Add(item);

            for (int i = 0; i < this.Count; i++)
            {
                // Item i sits at (Height - space) * (2 + i) + space. With Height 20, item 0 is at
                // 38 and item 1 at 56, an 18-pixel step that leaves 2 pixels between 16-pixel
                // buttons; the 2 in (2 + i) reserves the two fixed buttons' slots.
                this[i].X = (owner.Height - space) * (2 + i) + space;
            }
        }

        public override void Remove(DUIToolBarItem value)
        {
            owner.DUIControls.Remove(value);
            base.Remove(value);

            for (int i = 0; i < this.Count; i++)
            {
                this[i].X = (owner.Height - space) * (2 + i) + space;
            }
        }
        public override void Insert(int index, DUIToolBarItem item)
        {
            item.Y = space;
            item.Width = owner.Height - space * 2;
            item.Height = owner.Height - space * 2;
            // DUIControls already holds the add and palette buttons at positions 0 and 1, so list
            // index i maps to child index i + 2.
            owner.DUIControls.Insert(index + 2, item);
            base.Insert(index, item);

            for (int i = 0; i < this.Count; i++)
            {
                this[i].X = (owner.Height - space) * (2 + i) + space;
            }
        }

        public override void Clear()
        {
            // Removes the colour buttons only; the fixed add and palette buttons stay.
            this.ToList().ForEach(d =>
            {
                owner.DUIControls.Remove(d);
            });
            base.Clear();
        }

    }
}
