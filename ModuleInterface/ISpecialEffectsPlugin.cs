/*
 * Special-effect contract that maps one key frame to a list of key frames, with a text and a menu
 * item.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GlobalPublic;

namespace ModuleInterface
{
    public interface ISpecialEffectsPlugin
    {
        List<EKeyFrame> EffectKeyFrames(EKeyFrame eKeyFrame);
        string Text { get; }

        ToolStripMenuItem SpecialEffectToolStripMenuItem { get; }
    }
}
