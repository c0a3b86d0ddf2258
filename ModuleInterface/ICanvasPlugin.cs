/*
 * Declares a canvas plugin contract that raises an event carrying a tween frame.
 */
using System;

namespace ModuleInterface
{
    /// <summary>
    /// 主要用来画图形和图像
    /// </summary>
    public interface ICanvasPlugin
    {
        event Action<GlobalPublic.ETweenFrame> TweenFrameCreated;
    }
}
