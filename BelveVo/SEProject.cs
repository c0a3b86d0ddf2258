/*
 * Shows a project's scenes as a grid of thumbnails. LoadFromEProject wraps each ESence in an
 * SESence and adds it to SESenceCollection. The collection copies every add, remove, insert and
 * clear into the SenceContainer's DUIControls and then lays the grid out again. Move keeps
 * eProject.Sences in the same order as the thumbnails, and the collection also holds the selection
 * list that SESence reads and writes. SenceContainer must be set before any of these calls, since
 * each one touches its controls.
 */
using System.Collections.Generic;
using System.Drawing;
using GlobalPublic;

namespace BelveVo
{
    public class SEProject
    {
        /// <summary>
        /// Set only by LoadFromEProject, and Move edits its Sences list directly.
        /// </summary>
        internal EProject eProject;
        private SESenceCollection sESences;

        public SEProject()
        {
            sESences = new SESenceCollection(this);
        }

        public SESenceCollection SESences
        {
            get { return sESences; }
        }

        public SenceContainer SenceContainer { get; set; }

        public void LoadFromEProject(EProject eProject)
        {
            // This runs before the null check, so a null project empties the view but keeps the
            // previous eProject field.
            SESences.Clear();
            if (eProject == null)
            {
                return;
            }
            this.eProject = eProject;
            foreach (ESence eSence in eProject.Sences)
            {
                SESences.Add(SESence.LoadFromESence(eSence));
            }
        }

        public class SESenceCollection : ItemCollection<SEProject, SESence>
        {
            /// <summary>
            /// Gap in pixels between thumbnails and along the grid edges.
            /// </summary>
            private int space = 5;
            private List<SESence> selectedSESences = new List<SESence>();

            public SESenceCollection(SEProject owner)
                : base(owner)
            {
            }

            internal List<SESence> SelectedSESences
            {
                get { return selectedSESences; }
                set { selectedSESences = value; }
            }

            public override int Add(SESence item)
            {
                // The owner is set before the thumbnail is shown because its click and selection
                // code reads SEProject.
                item.SEProject = owner;
                owner.SenceContainer.DUIControls.Add(item);
                int index = base.Add(item);
                ResetPosition();
                return index;
            }

            public override void Remove(SESence value)
            {
                base.Remove(value);
                owner.SenceContainer.DUIControls.Remove(value);
                ResetPosition();
            }

            public override void Insert(int index, SESence value)
            {
                // The same index is used for the container's controls and for this collection.
                owner.SenceContainer.DUIControls.Insert(index, value);
                base.Insert(index, value);
                ResetPosition();
            }

            public void Move(int fromIndex, int toIndex)
            {
                SESence sence = this[fromIndex];
                // The scene is taken out of both lists first, so toIndex counts positions after
                // removal. For example, with 4 scenes, moving index 1 to index 3 inserts at 3 into
                // a 3-item list, which appends it.
                owner.eProject.Sences.Remove(sence.eSence);
                Remove(sence);
                owner.eProject.Sences.Insert(toIndex, sence.eSence);
                Insert(toIndex, sence);
                ResetPosition();
            }

            public override void Clear()
            {
                SelectedSESences.Clear();
                owner.SenceContainer.DUIControls.Clear();
                base.Clear();
                ResetPosition();
            }

            /// <summary>
            /// Lays the thumbnails out in rows that fill the container width.
            /// </summary>
            public void ResetPosition()
            {
                Rectangle clientRectangle = owner.SenceContainer.ClientRectangle;
                // Example: a 400px-wide client with 180px tiles and a 5px gap gives
                // (400-5)/(180+5) = 2 columns, with X = 5 and 190. The third tile wraps to X = 5,
                // Y = 190. A client narrower than 185px still gets one column.
                int columns = clientRectangle.Width - space >= SESence.Size.Width + space
                    ? (clientRectangle.Width - space) / (SESence.Size.Width + space)
                    : 1;
                int column = 0;
                int row = 0;
                for (int i = 0; i < Count; i++)
                {
                    // ZIndex writes through to the scene model, so the model records the display
                    // order.
                    this[i].ZIndex = i;
                    this[i].X = column * SESence.Size.Width + space * (column + 1);
                    this[i].Y = row * SESence.Size.Height + space * (row + 1);
                    if (column < columns - 1)
                    {
                        column++;
                    }
                    else
                    {
                        column = 0;
                        row++;
                    }
                }
            }

            public void SelectAllSence()
            {
                SelectedSESences.Clear();
                foreach (SESence sence in this)
                {
                    SelectedSESences.Add(sence);
                }
                owner.SenceContainer.Invalidate();
            }
        }
    }
}
