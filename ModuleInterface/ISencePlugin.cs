/*
 * Scene contract with events for scene creation, deletion and selection, plus get and set access
 * to the current scene by index or by object.
 */
using System;
using GlobalPublic;

namespace ModuleInterface
{
    public interface ISencePlugin
    {

        event Action<ESence> SenceCreated;

        event Action<ESence> SenceDeleted;

        event Action<ESence> SenceSelected;

        /// <summary>
        /// One overload takes an image path and the other takes a scene object.
        /// </summary>
        void CreateSence(string senceImagePath);

        void CreateSence(ESence sence);

        int CurrentSenceIndex { get; set; }

        ESence CurrentSence { get; set; }

        /// <summary>
        /// 刷新场景缩略图
        /// </summary>
        void RefreshSenceThumbnail(ESence sence);
    }
}
