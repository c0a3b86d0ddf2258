/*
 * Wraps a scene's data (ESence) for the timeline editor: FPS reads and writes the data, and
 * TLMaterialCollection holds the scene's materials. The collection keeps each material's
 * FrameOperaPanel and EditorItem registered in MainContainer's OperaArea and EditorArea in step
 * with the list. It also restacks the rows and renumbers ZIndex after Add, Insert and Remove.
 * MainContainer must be assigned before LoadFromESence or any change to the collection, since each
 * reaches into its areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalPublic;
using DirectUI.Collection;
using DirectUI.Core;
using System.Windows.Forms;

namespace TalviZo
{
    public class TLSence
    {
        #region 帧率
        /// <summary>
        /// 帧率
        /// </summary>
		public int FPS
        {
            // Key frames use this to convert between milliseconds and frames.
            get { return eSence.FPS; }
            set { eSence.FPS = value; }
        }
        #endregion

        #region TLMaterial集合
        /// <summary>
        /// TLMaterial集合
        /// </summary>
        TLMaterialCollection tLMaterials;
        public TLMaterialCollection TLMaterials
        {
            get { return tLMaterials; }
        }
        #endregion

        #region 主界面容器
        /// <summary>
        /// 主界面容器
        /// </summary>
        private MainContainer mainContainer;

        internal MainContainer MainContainer
        {
            get { return mainContainer; }
            set { mainContainer = value; }
        }
        #endregion

        #region ESence对象数据
        /// <summary>
        /// ESence对象数据
        /// </summary>
        internal ESence eSence;
        #endregion

        #region 从ESence实例化
        public void LoadFromESence(ESence eSence)
        {
            // Runs before the null check, so passing null empties the view but keeps the previous
            // eSence.
            TLMaterials.Clear();
            if (eSence == null)
                return;
            this.eSence = eSence;
            // Adds one TLMaterial per EMaterial in the data's order, so data index equals list
            // index and ZIndex.
            foreach (EMaterial item in eSence.Materials)
            {
                TLMaterials.Add(TLMaterial.LoadFromEMaterial(item));
            }
        }
        #endregion

        #region TLSence
        /// <summary>
        /// TLSence
        /// </summary>
        public TLSence()
        {
            this.tLMaterials = new TLMaterialCollection(this);
        }
        #endregion

        #region TLMaterial集合
        public class TLMaterialCollection : GlobalPublic.ItemCollection<TLSence, TLMaterial>
        {
            #region 当前选中的TLMaterial
            /// <summary>
            /// 当前选中的TLMaterial
            /// </summary>
            internal TLMaterial SelectedTLMaterial { get; set; }
            #endregion

            #region TLMaterial集合
            public TLMaterialCollection(TLSence owner)
                : base(owner)
            {
            }

            public override int Add(TLMaterial item)
            {
                // The owner is set before the material's controls are added to the two areas;
                // ResetLocation then gives it its row and ZIndex.
                item.TLSence = owner;
                owner.MainContainer.OperaArea.DUIControls.Add(item.FrameOperaPanel);
                owner.MainContainer.EditorArea.DUIControls.Add(item.EditorItem);
                int index = base.Add(item);
                ResetLocation();
                return index;
            }

            private void ResetLocation()
            {
                for (int i = 0; i < this.Count; i++)
                {
                    TLMaterial tlm = this[i];
                    // Rows are stacked bottom-up, 28 pixels apart. With Count 3, index 0 sits at Y
                    // 56 and index 2 at Y 0; ZIndex becomes the list index.
                    tlm.FrameOperaPanel.Y = 28 * (this.Count - 1 - i);
                    tlm.EditorItem.Y = 28 * (this.Count - 1 - i);
                    tlm.ZIndex = i;
                }
            }

            public override void Remove(TLMaterial value)
            {
                // Taken before removal, so the material just below is selected afterwards.
                // Removing ZIndex 3 selects the new index 2; removing 0 selects the new first
                // material.
                int index = Math.Max(0, value.ZIndex - 1);
                owner.MainContainer.OperaArea.DUIControls.Remove(value.FrameOperaPanel);
                owner.MainContainer.EditorArea.DUIControls.Remove(value.EditorItem);
                base.Remove(value);
                ResetLocation();
                if (this.Count > 0)
                {
                    this[index].SetSelected();
                }
                // Only Remove changes eSence.Materials; Add and Insert leave the data as it is.
                owner.eSence.Materials.Remove(value.eMaterial);
            }


            public override void Insert(int index, TLMaterial value)
            {
                // The two controls are inserted at the same index as the material in the list.
                owner.MainContainer.OperaArea.DUIControls.Insert(index, value.FrameOperaPanel);
                owner.MainContainer.EditorArea.DUIControls.Insert(index, value.EditorItem);
                base.Insert(index, value);
                ResetLocation();
            }

            public override void Clear()
            {
                // Empties both areas entirely, then the list. The scene data is not touched.
                owner.MainContainer.OperaArea.DUIControls.Clear();
                owner.MainContainer.EditorArea.DUIControls.Clear();
                base.Clear();
            }
            #endregion
        }
        #endregion
    }
}
