/*
 * Builds a top-docked strip with three kinds of button: one that opens scene images, one that
 * picks a colour, and one for each saved colour. Saved colours come from UsefulColorSave, which is
 * loaded when the toolbar is built, and LoadUsefulPalette keeps the colour buttons in Items in
 * that list's order. Clicking a colour button draws a project-sized image filled with its colour,
 * records the colour, reloads the palette and raises CreateImage with the image path. AddSence
 * raises CreateImage for each chosen file that no registered scene opener accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DirectUI.Core;
using System.Drawing;
using DirectUI.Controls;
using GlobalPublic;
using ModuleCreator;
using System.Reflection;

namespace BelveVo
{
    public class DUIToolBar : DUIControl
    {
        /// <summary>
        /// Subscribers receive a file path: either a file chosen in AddSence or
        /// config.SencePaletteImagePath after a colour image is written.
        /// </summary>
        public event Action<string> CreateImage;//创建调色图片，或者打开场景图片完成后的回调函数

        protected virtual void OnCreateImage(string imagePath)
        {
            if (CreateImage != null)
            {
                CreateImage(imagePath);
            }
        }
        /// <summary>
        /// Items holds only the colour buttons; the add and palette buttons go straight into
        /// DUIControls in the constructor, so they are never in this collection.
        /// </summary>
        private DUIToolBarItemCollection items;//工具条上的项

        public DUIToolBarItemCollection Items//工具条上的项的集合属性
        {
            get { return items; }
            set { items = value; }
        }


        /// <summary>
        /// Read once per toolbar instance, so later edits to the XML are not seen by this toolbar.
        /// </summary>
        MMtoolsConfig config = ObjectPersistenceLib.ObjectPersistence<MMtoolsConfig>.LoadFromXML();//配置文件



        Image addSence = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.addSence.png"));//添加场景按钮快捷键图材
        Image palette_Smoll = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.palette_Smoll.png"));//添加调色按钮快捷键图材

        /// <summary>
        /// Loaded once per toolbar; a colour button's click adds to it and writes it back with
        /// SaveAsXML before the buttons are reloaded.
        /// </summary>
        UsefulColorSave usefulColorSave = ObjectPersistenceLib.ObjectPersistence<UsefulColorSave>.LoadFromXML();//调色数据

        public DUIToolBar()//构造函数
        {
            this.Height = 20;

            int space = 2; //间距
            this.Dock = DockStyle.Top;//初始化工具条位于父级顶端
            this.BackColor = SystemColors.ControlDarkDark;//工具条的背景色和图片编辑区背景色保持一致
            this.Border.BorderWidth = 0;//工具条的边框为0

            items = new DUIToolBarItemCollection(this);//新建工具条项集合

            DUIToolBarItem addSenceBtn = new DUIToolBarItem();//新建场景按钮快捷方式
            addSenceBtn.X = space;//场景快捷键在工具条上X坐标
            addSenceBtn.Y = space;//场景快捷键在工具条上Y坐标
            // With Height 20 and space 2 the button is 16 by 16, which leaves a 2-pixel margin on
            // each side.
            addSenceBtn.Height = Height - space * 2;//场景快捷键高度等于工具条的高度减2倍的间距值
            addSenceBtn.Width = Height - space * 2;//场景快捷键宽度等于工具条的高度减2倍的间距值
            addSenceBtn.Click += (s, e) => { AddSence(); };//场景快捷键点击事件
            addSenceBtn.BackgroundImage = addSence;//添加场景按钮快捷方式背景图片
            this.DUIControls.Add(addSenceBtn);//将场景快捷键添加到画布listcontrol子项里

            //新建调色快捷方式
            DUIToolBarItem paletteBtn = new DUIToolBarItem();
            // X = 20 puts this button 2 pixels after the add button, which spans 2 to 18; colour
            // buttons start at 38 (see DUIToolBarItemCollection).
            paletteBtn.X = Height;//调色快捷方式在工具条上的X坐标等于工具条的高度
            paletteBtn.Y = space;//调色快捷方式Y坐标
            paletteBtn.Height = Height - space * 2;//调色快捷键高度等于工具条的高度减2倍的间距
            paletteBtn.Width = Height - space * 2;//调色快捷键宽度等于工具条的高度减2倍的间距
            paletteBtn.Click += (s, e) => 
            {
                ColorDialog cd = new ColorDialog();//实例化颜色对话框
                if (cd.ShowDialog() == DialogResult.OK)//如果点击颜色对话框确定按钮
                {
                    // The returned button is not put in Items here and only serves to run its
                    // click handler, which writes the image, saves the colour and rebuilds the
                    // colour buttons from the saved list.
                    DUIToolBarItem duiTBI = CreatePalette(cd.Color);//调用生成调色颜色的方法
                    duiTBI.PerformClick();//执行该调色快捷键的点击事件
                }
            };//调色快捷方式点击事件
            paletteBtn.BackgroundImage = palette_Smoll;//添加调色按钮快捷方式背景图片
            this.DUIControls.Add(paletteBtn);//将调色快捷键添加到画布listcontrol子项里

           

            // Runs last because it works on Items, which is created above.
            LoadUsefulPalette();//加载调色数据
        }
        public void AddSence()//打开场景图片，执行添加场景的方法
        {
            //实例化一个打开文件的对话框
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = true;//该文件打开框多选属性为TRUE，可以多选
            // The first entry's pattern is the three image types plus whatever
            // OpenSenceTypeCreator.FilterExtension appends; each registered creator then appends
            // its own Filter text at the end.
            ofd.Filter = "所有可支持的类型|*.jpg;*.png;*.bmp" + OpenSenceTypeCreator.FilterExtension;//对文件打开框“文件类型”列表框进行设置
            ofd.Filter += "|jpg(*.jpg)|*.jpg";
            ofd.Filter += "|bmp(*.bmp)|*.bmp";
            ofd.Filter += "|png(*.png)|*.png";

            OpenSenceTypeCreator.Instances.ForEach(o =>
            {
                ofd.Filter += o.Filter;
            });
            if (ofd.ShowDialog() == DialogResult.OK)//点击文件打开框确定按钮触发的事件
            {
                ofd.FileNames.ToList().ForEach(f =>
                {
                    // A file that a registered opener takes makes this return true and goes no
                    // further; any other file, including plain images, is passed to CreateImage
                    // subscribers.
                    if (!OpenSenceTypeCreator.OpenSence(f))
                    {
                        OnCreateImage(f);
                    }
                });
            }
        }
        /// <summary>
        /// Syncs Items with the saved colour list. For each index it reuses the button whose
        /// BackColor matches the saved colour and moves it to that index, or inserts a new one;
        /// afterwards it removes any button whose colour is no longer saved. Example: saved [red,
        /// blue] with buttons [blue, green] inserts red at 0, moves blue to 1, then removes green.
        /// </summary>
        private void LoadUsefulPalette()//加载调色数据的方法
        {
            for (int i = 0; i < usefulColorSave.UsefulColors.Count; i++)
            {
                UsefulColor uc = usefulColorSave.UsefulColors[i];

                DUIToolBarItem btn = Items.OfType<DUIToolBarItem>().FirstOrDefault(t =>
                {
                    return t.BackColor == uc.Color;
                });

                if (btn == null)
                {
                    // Position i in the saved list becomes position i in Items.
                    Items.Insert(i, CreatePalette(uc.Color));
                }
                else
                {
                    Items.Remove(btn);
                    Items.Insert(i, btn);
                }
            }

            // ToList copies the matches first, so removing from Items does not disturb the
            // enumeration.
            Items.OfType<DUIToolBarItem>().Where(t =>
            {
                return !usefulColorSave.UsefulColors.Select(u => u.Color).Contains(t.BackColor);
            }).ToList().ForEach(t =>
            {
                Items.Remove(t);
            });
        }

        /// <summary>
        /// Makes a colour button that is not yet in Items; LoadUsefulPalette inserts such buttons,
        /// while the palette button only clicks one.
        /// </summary>
        private DUIToolBarItem CreatePalette(Color color)
        {
            var btn = new DUIToolBarItem();
            btn.BackColor = color;
            btn.Click += (s, e) =>
            {
                // The image matches the project resolution, so without an open project the
                // click does nothing.
                if (Global.Project == null) return;
                // The bitmap, its Graphics and the file stream are all disposed by these using
                // blocks before the path is handed to subscribers.
                using (Bitmap bitmap = new Bitmap(Global.Project.Resolution.Size.Width, Global.Project.Resolution.Size.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(color);
                        // Every colour writes to the same configured path, so each click
                        // overwrites the previous colour image.
                        // Saved through a stream: Mono's GDI+ would take the path's backslashes
                        // as part of the file name.
                        using (var file = System.IO.File.Create(config.SencePaletteImagePath))
                            bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }

                // The colour is saved before LoadUsefulPalette runs, so the reload already
                // includes it.
                usefulColorSave.AddNewColor(color);
                usefulColorSave.SaveAsXML();

                LoadUsefulPalette();

                // Raised last, after the file is closed, so subscribers can read the finished
                // image.
                OnCreateImage(config.SencePaletteImagePath);
            };
            return btn;
        }
    }
}
