/*
 * A generic list wrapper that implements both the non-generic IList and IEnumerable<T>, storing
 * items in a List<T>. Each collection gets a typed owner, which subclasses use for
 * back-references. Every object-typed IList member casts with 'as T' and forwards to a virtual
 * typed overload, so overriding the typed member changes both paths.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GlobalPublic
{
    [Serializable]
    public class ItemCollection<TOwner, T> : IList, IEnumerable<T> where T : class
    {
        protected TOwner owner;
        protected IList items = new List<T>();
        public ItemCollection(TOwner owner)
        {
            this.owner = owner;
        }

        public int Add(object value)
        {
            // A value that is not a T becomes null here, and the typed Add rejects it with
            // ArgumentNullException.
            return Add(value as T);
        }
        public virtual IEnumerator<T> GetEnumerator()
        {
            // Count is read once at the start, so removing items while enumerating makes a later
            // index fail.
            for (int i = 0, count = Count; i < count; i++)
            {
                yield return items[i] as T;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual int Add(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("Item Cannot Be Null");
            }
            // Each item appears at most once: adding one already present returns -1, otherwise Add
            // returns the new index.
            return Contains(item) ? -1 : items.Add(item);
        }
        public virtual void Clear()
        {
            items.Clear();
        }
        public bool Contains(object value)
        {
            return Contains(value as T);
        }
        public virtual bool Contains(T value)
        {
            return items.Contains(value);
        }
        public int IndexOf(object value)
        {
            return IndexOf(value as T);
        }
        public virtual int IndexOf(T value)
        {
            return items.IndexOf(value);
        }
        public void Insert(int index, object value)
        {
            Insert(index, value as T);
        }
        public virtual void Insert(int index, T value)
        {
            items.Insert(index, value);
        }
        public virtual bool IsFixedSize
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public void Remove(object value)
        {
            Remove(value as T);
        }
        /// <summary>
        /// Removing an item that is not present does nothing.
        /// </summary>
        public virtual void Remove(T value)
        {
            items.Remove(value);
        }
        public virtual void RemoveAt(int index)
        {
            // EAudioCollection, EKeyFrameCollection and EMaterialCollection do not override this,
            // so removing through it leaves the remaining ZIndex values unchanged.
            items.RemoveAt(index);
        }
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Rejects nulls and foreign types, since a null is not 'is T'; the typed indexer
                // below accepts null.
                if (value is T == false)
                {
                    throw new ArgumentException("Value Cannot Convert To Item");
                }
                this[index] = (T)value;
            }
        }

        public virtual T this[int index]
        {
            get
            {
                return items[index] as T;
            }
            set
            {
                items[index] = value;
            }
        }
        public void CopyTo(Array array, int index)
        {
            // Copies the items as T into a temporary array first, so the target array must accept
            // T elements.
            items.Cast<T>().ToArray().CopyTo(array, index);
        }
        public virtual int Count
        {
            get { return items.Count; }
        }
        public virtual bool IsSynchronized
        {
            get { return true; }
        }
        public virtual object SyncRoot
        {
            get { return this; }
        }
    }
}
