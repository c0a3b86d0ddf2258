/*
 * Contract for scene-change effects that turn a scene into a material list, with an ordering
 * index, a text and an icon.
 */
using System.Collections.Generic;

namespace ModuleInterface
{
    public interface IChangeSenceEffectsPlugin
    {
        int ZIndex { get; }
        List<GlobalPublic.EMaterial> ChangeSenceEffectsMaterials(GlobalPublic.ESence eSence);
        string Text { get; }
        System.Drawing.Image Icon { get; }
    }
}
