/*
 * Holds a scene's materials and the scene frames built from them, and loads both from a
 * GlobalPublic.ESence. Adding or removing a material also adds or removes its EditablePicture on
 * the owning Canvas, so Canvas must be set before materials are touched. RefreshCFrame rebuilds
 * the scene frames: it first refreshes every material's material frames and key frames, then
 * builds scene frames that each gather, per material, the material frame at the same index.
 * Reading past the end of the frame collection yields a detached frame of empty material frames
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MMCanvasV2Module
{
    /// <summary>
    /// 场景类
    /// </summary>
    public class CSence
    {
        /// <summary>
        /// 素材集合类
        /// </summary>
        public class CMaterialCollection : GlobalPublic.ItemCollection<CSence, CMaterial>
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="owner"></param>
            public CMaterialCollection(CSence owner) : base(owner) { }

            /// <summary>
            /// 添加素材
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            public override int Add(CMaterial item)
            {
                // The material is bound to this scene and its picture is put on the canvas before
                // it joins the collection.
                item.CSence = owner;
                owner.Canvas.EditablePictures.Add(item.EditablePicture);
                return base.Add(item);
            }
            /// <summary>
            /// 删除素材
            /// </summary>
            /// <param name="value"></param>
            public override void Remove(CMaterial value)
            {
                // Taking the picture off the canvas keeps the canvas in step with the collection.
                owner.Canvas.EditablePictures.Remove(value.EditablePicture);
                base.Remove(value);
            }
            /// <summary>
            /// 删除素材
            /// </summary>
            /// <param name="index"></param>
            public override void RemoveAt(int index)
            {
                // Going through Remove makes removal by index take the picture off the canvas too.
                Remove(this[index]);
            }
            /// <summary>
            /// 清空所有素材
            /// </summary>
            public override void Clear()
            {
                // This empties the canvas's whole picture list, not only the pictures of this
                // collection's materials.
                owner.Canvas.EditablePictures.Clear();
                base.Clear();
            }
        }
        /// <summary>
        /// 场景帧集合类
        /// </summary>
        public class CFrameCollection : GlobalPublic.ItemCollection<CSence, CFrame>
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="owner"></param>
            public CFrameCollection(CSence owner) : base(owner) { }
            /// <summary>
            /// 添加帧
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            public override int Add(CFrame item)
            {
                item.CSence = owner;
                // ZIndex is set from the value base.Add returns for the new frame.
                int res = base.Add(item);
                item.ZIndex = res;
                return res;
            }
            /// <summary>
            /// 添加新的帧
            /// </summary>
            public void CreateNew()
            {
                //刷新场景帧
                for (int i = 0; i < CFrameCount; i++)
                {
                    // One frame is built for each index below CFrameCount, so a single call
                    // appends CFrameCount frames whatever Count already is. RefreshCFrame clears
                    // first, so one call fills the collection.
                    CFrame frame = new CFrame();
                    foreach (CMaterial material in owner.CMaterials)
                    {
                        // A material with no material frame at index i gets a fresh one with no
                        // key frame, which reads as position and size 0 and invisible. With
                        // materials of 3 and 5 frames, scene frames 3 and 4 hold such placeholders
                        // for the first material.
                        if (i < material.CMaterialFrames.Count)
                            frame.CMaterialFrames.Add(material.CMaterialFrames[i]);
                        else
                        {
                            CMaterialFrame materialFrame = new CMaterialFrame();
                            materialFrame.CMaterial = material;
                            frame.CMaterialFrames.Add(materialFrame);
                        }
                    }
                    Add(frame);
                }
            }
            /// <summary>
            /// 获取或设置场景帧
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public override CFrame this[int index]
            {
                get
                {
                    // An in-range index reads the stored frame. Any other index builds a new frame
                    // on each call that is never added to the collection, so edits made to it are
                    // not kept.
                    if (index < Count) return base[index];
                    else
                    {
                        CFrame cFrame = new CFrame();
                        cFrame.CSence = owner;
                        foreach (CMaterial material in owner.CMaterials)
                        {
                            CMaterialFrame materialFrame = new CMaterialFrame();
                            materialFrame.CMaterial = material;
                            cFrame.CMaterialFrames.Add(materialFrame);
                        }
                        return cFrame;
                    }
                }
                set
                {
                    base[index] = value;
                }
            }
            /// <summary>
            /// 获取场景帧数量
            /// </summary>
            private int CFrameCount
            {
                get
                {
                    // Max over an empty sequence would throw, so no materials means zero frames.
                    if (owner.CMaterials.Count == 0) return 0;
                    return owner.CMaterials.OfType<CMaterial>().Max(m => m.CMaterialFrames.Count);
                }
            }
            /// <summary>
            /// 刷新场景帧集合
            /// </summary>
            internal void RefreshCFrame()
            {
                // The order matters: old frames are dropped, each material's frames are refreshed,
                // key frames then reset their material frames, and only after that are scene
                // frames assembled from the refreshed lists.
                Clear();
                foreach (CMaterial material in owner.CMaterials)
                {
                    material.CMaterialFrames.RefreshCMaterialFrame();
                    foreach (CKeyFrame eKeyFrame in material.CKeyFrames)
                        eKeyFrame.ResetCMaterialFrame();
                }
                // After the Clear above, one CreateNew brings Count up to CFrameCount and ends the
                // loop.
                while (CFrameCount > Count)
                {
                    CreateNew();
                }
            }
        }

        /// <summary>
        /// 指向场景
        /// </summary>
        internal GlobalPublic.ESence eSence;

        /// <summary>
        /// 帧频
        /// </summary>
        public int FPS
        {
            get
            {
                // FPS reads and writes the loaded ESence directly, so LoadFromESence must first
                // have run with a non-null scene.
                return eSence.FPS;
            }
            set
            {
                eSence.FPS = value;
            }
        }
        /// <summary>
        /// 素材集合
        /// </summary>
        private CMaterialCollection cMaterials;
        /// <summary>
        /// 素材集合
        /// </summary>
        public CMaterialCollection CMaterials
        {
            get
            {
                return cMaterials;
            }
        }
        /// <summary>
        /// 场景帧集合
        /// </summary>
        private CFrameCollection cFrames;
        /// <summary>
        /// 场景帧集合
        /// </summary>
        public CFrameCollection CFrames
        {
            get
            {
                return cFrames;
            }
        }

        /// <summary>
        /// 指向画布
        /// </summary>
        public Canvas Canvas { get; set; }

        public void LoadFromESence(GlobalPublic.ESence eSence)
        {
            // Clearing first removes the previous scene's pictures from the canvas, even when the
            // new scene is null.
            CMaterials.Clear();
            if (eSence == null)
            {
                // A null scene detaches the canvas and leaves eSence pointing at the previous
                // scene.
                Canvas.SenceImage = null;
                Canvas.CSence = null;
                return;
            }
            this.eSence = eSence;
            Canvas.SenceImage = eSence.Image;
            Canvas.CSence = this;
            // The interval uses integer division: 25 fps gives 40 ms and 30 fps gives 33 ms, while
            // an FPS of 0 throws DivideByZeroException.
            Canvas.Timer.Interval = 1000 / eSence.FPS;
            foreach (GlobalPublic.EMaterial eMaterial in eSence.Materials)
            {
                // Each loaded material goes through CMaterialCollection.Add, which also places its
                // picture on the canvas; scene frames are not rebuilt here.
                CMaterials.Add(CMaterial.LoadFromEMaterial(eMaterial));
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CSence()
        {
            // Both collections take this scene as owner, which their Add overrides use to bind
            // items.
            cMaterials = new CMaterialCollection(this);
            cFrames = new CFrameCollection(this);
        }
    }
}
