/*
 * Hosts the scene editor: a top toolbar, a bottom status bar, the thumbnail container, and the
 * SEProject that fills that container.
 */
using System.Windows.Forms;
using DirectUI.Core;
using ModuleCreator;

namespace BelveVo
{
    public class SenceEditor : DUIContainer
    {
        private SEProject sEProject;
        private DUIToolBar toolBarTop = new DUIToolBar();
        private SenceContainer senceContainer = new SenceContainer();
        private DUIToolBarStateInfo toolBarBottom = new DUIToolBarStateInfo();

        public SEProject SEProject
        {
            get { return sEProject; }
        }

        public FmSence FmSence { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl is tested with a bit mask, so Ctrl+Z still calls the history record when other
            // modifiers are held.
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && e.KeyCode == Keys.Z)
            {
                HistoryRecordsCreator.Instance.DoHisRecord();
            }
            base.OnKeyDown(e);
        }

        public void Load()
        {
            // Load must run before use. It links the container back to this editor and creates the
            // SEProject bound to that container.
            senceContainer.SenceEditor = this;
            senceContainer.DUIToolBar = toolBarTop;
            toolBarTop.CreateImage += imagePath =>
            {
                // This path through the project and container leads back to this editor, so
                // FmSence must be assigned before the toolbar raises CreateImage.
                SEProject.SenceContainer.SenceEditor.FmSence.CreateSence(imagePath);
            };
            DUIControls.Add(toolBarTop);
            DUIControls.Add(toolBarBottom);
            DUIControls.Add(senceContainer);
            sEProject = new SEProject();
            SEProject.SenceContainer = senceContainer;
        }
    }
}
