/*
 * Timeline contract with events for frame index selection, for material index change, for material
 * and key frame creation, change, deletion and selection, and for tween frame deletion.
 */
using System;
using GlobalPublic;

namespace ModuleInterface
{
    public interface ITimeLinePlugin
    {
        event Action<int> FrameSelectedIndexChanged;

        event Action<EMaterial> MaterialIndexChanged;

        event Action<EMaterial> MaterialCreated;

        event Action<EMaterial> MaterialChanged;

        event Action<EMaterial> MaterialDeleted;

        event Action<EMaterial> MaterialSelected;



        event Action<EKeyFrame> KeyFrameCreated;

        event Action<EKeyFrame> KeyFrameChanged;

        event Action<EKeyFrame> KeyFrameDeleted;

        event Action<EKeyFrame> KeyFrameSelected;


        event Action<ETweenFrame> TweenFrameDeleted;

        /// <summary>
        /// There is no setter, so callers cannot move the current frame through this interface.
        /// </summary>
        int CurrentFrameIndex { get; }
    }
}
