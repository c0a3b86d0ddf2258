/*
 * A check box that shows and toggles whether a timeline material is hidden. Checked is derived
 * from TLMaterial.Visible, inverted, and is not stored. Setting it updates the material, tells the
 * timeline editor, refreshes the scene thumbnail and repaints. The background image follows the
 * state.
 */
using DirectUI.Controls;
using DirectUI.Core;
using System.Drawing;
using GlobalPublic;
using ModuleCreator;
using System.Reflection;

namespace TalviZo
{
    public class DUICheckBoxVisible : DUICheckBox
    {
        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both images are read from embedded resources once per instance, when it is constructed.
        /// </summary>
        Image unSeeImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.unSee.png"));
        Image unCheckedImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.unChecked.png"));
        public override Image BackgroundImage
        {
            get
            {
                if (Checked)
                {
                    return unSeeImage;
                }
                return unCheckedImage;
            }
        }

        #region 所属TLMaterial
        /// <summary>
        /// 所属TLMaterial
        /// </summary>
        public TLMaterial TLMaterial { get; set; }

        public override bool Checked
        {
            get
            {
                // Checked means hidden. TLMaterial must be assigned before this is read or set, or
                // a NullReferenceException is thrown.
                return !TLMaterial.Visible;
            }
            set
            {
                TLMaterial.Visible = !value;
                TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialChanged(TLMaterial.eMaterial);

                ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(TLMaterial.TLSence.eSence);
                Invalidate();
            }
        }
        #endregion
    }
}
