// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DirectUI.Collection
{
    /// <summary>
    /// A plain list that knows its owner; subclasses put the items into the owner's DUIControls.
    /// </summary>
    public class ItemCollection<TOwner, TItem> : IEnumerable<TItem>
    {
        protected TOwner owner;
        private readonly List<TItem> items = new List<TItem>();

        public ItemCollection(TOwner owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public TItem this[int index]
        {
            get { return items[index]; }
        }

        public virtual void Add(TItem item)
        {
            items.Add(item);
        }

        public virtual void Remove(TItem item)
        {
            items.Remove(item);
        }

        public virtual void Insert(int index, TItem item)
        {
            items.Insert(index, item);
        }

        public virtual void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public virtual void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Enumerates a copy, so the items may change while they are visited.
        /// </summary>
        public IEnumerator<TItem> GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
