/*
 * Keeps the owner's hosted controls in step with this list of toolbar state items and lays the
 * items out as a row of square buttons. Every add, insert and remove sizes the item to the owner's
 * height less a margin at top and bottom. It then recomputes every item's X from its index.
 */
using System.Collections.Generic;
using System.Linq;
using DirectUI.Collection;
using DirectUI.Core;
namespace BelveVo
{
    public class DUIToolBarStateItemCollection : ItemCollection<DUIToolBarStateInfo, DUIToolBarStateItem>
    {
        public DUIToolBarStateItemCollection(DUIToolBarStateInfo owner) : base(owner)
        { }


        int space = 2;
        public override void Add(DUIToolBarStateItem item)
        {
            item.Y = space;
            item.Width = owner.Height - space * 2;
            item.Height = owner.Height - space * 2;
            this.owner.DUIControls.Add(item);
            base.Add(item);

            // With owner.Height 30 and space 2, items are 26 square and 28 apart. Index 0 lands at
            // X 58 and index 1 at 86, so the first two steps stay free.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].X = (owner.Height - space) * (i + 2) + space;
            }
        }

        public override void Remove(DUIToolBarStateItem value)
        {
            this.owner.DUIControls.Remove(value);
            base.Remove(value);

            for (int i = 0; i < this.Count; i++)
            {
                this[i].X = (owner.Height - space) * (i + 2) + space;
            }
        }

        public override void Insert(int index, DUIToolBarStateItem item)
        {
            item.Y = space;
            item.Width = owner.Height - space * 2;
            item.Height = owner.Height - space * 2;
            // The owner's control list is offset by two from this collection's index.
            this.owner.DUIControls.Insert(index + 2, item);
            base.Insert(index, item);


            for (int i = 0; i < this.Count; i++)
            {
                this[i].X = (owner.Height - space) * (i + 2) + space;
            }
        }

        public override void Clear()
        {
            // Removes every DUIToolBarStateItem from the owner's controls, found by type. ToList
            // copies them first, so the removal does not change the sequence being walked.
            this.owner.DUIControls.OfType<DUIToolBarStateItem>().ToList().ForEach(d =>
                {
                    this.owner.DUIControls.Remove(d);
                });
            base.Clear();
        }
    }
}
