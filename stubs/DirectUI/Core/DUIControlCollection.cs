// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Collections;
using System.Collections.Generic;

namespace DirectUI.Core
{
    /// <summary>
    /// An element's children in paint order. Adding gives the child its parent and docks it;
    /// removing does not dispose it. Safe to change from other threads.
    /// </summary>
    public class DUIControlCollection : IEnumerable<DUIControl>
    {
        private readonly DUIControl owner;
        private readonly List<DUIControl> items = new List<DUIControl>();

        internal DUIControlCollection(DUIControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { lock (items) { return items.Count; } }
        }

        public DUIControl this[int index]
        {
            get { lock (items) { return items[index]; } }
        }

        public void Add(DUIControl control)
        {
            Insert(Count, control);
        }

        public void Insert(int index, DUIControl control)
        {
            if (control.Parent != null)
            {
                control.Parent.DUIControls.Remove(control);
            }
            lock (items)
            {
                items.Insert(System.Math.Min(index, items.Count), control);
            }
            control.Parent = owner;
            owner.PerformDockLayout();
            owner.OnControlAdded(control);
            var host = owner.Host;
            if (host != null && host.Control.IsHandleCreated)
            {
                control.NotifyHandleCreated();
            }
            owner.Invalidate();
        }

        public void Remove(DUIControl control)
        {
            bool removed;
            lock (items)
            {
                removed = items.Remove(control);
            }
            if (removed)
            {
                var host = owner.Host;
                control.Parent = null;
                if (host != null)
                {
                    host.Forget();
                }
                owner.PerformDockLayout();
                owner.OnControlRemoved(control);
                owner.Invalidate();
            }
        }

        public void Clear()
        {
            foreach (var control in Snapshot())
            {
                Remove(control);
            }
        }

        internal DUIControl[] Snapshot()
        {
            lock (items)
            {
                return items.ToArray();
            }
        }

        public IEnumerator<DUIControl> GetEnumerator()
        {
            return ((IEnumerable<DUIControl>)Snapshot()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
