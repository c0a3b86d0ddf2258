/*
 * Finds the timeline plugin that reports frame, material, key frame and tween frame changes.
 * Instance and Instances both read PluginPath from the MMtoolsConfig loaded by ObjectPersistence
 * and load each file in that folder with Assembly.LoadFile. They keep the static Instance value of
 * every type implementing an interface named ITimeLinePlugin, provided it casts to
 * ModuleInterface.ITimeLinePlugin. Instance yields the first such plugin and Instances all of
 * them, both under the shared syncRoot lock. With none found, both fall back to the private
 * DefaultTimeLinePlugin. Its events are declared but never raised, and reading its frame index
 * shows a not-found message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ModuleInterface;
using GlobalPublic;
using System.Reflection;
using Common;
using ObjectPersistenceLib;

namespace ModuleCreator
{
    public class TimeLineCreator
    {
        #region 单例模式
        /// <summary>
        /// Serializes the scan in Instance with the list building and empty-list fallback in
        /// Instances.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// 用户没有给出实现ModuleInterface.ITimeLinePlugin接口的类时时间轴使用默认ModuleInterface.ITimeLinePlugin 实现类
        /// </summary>
        private static ModuleInterface.ITimeLinePlugin instance = null;
        /// <summary>
        /// Created on the first read of Instances and returned unchanged as the same object
        /// afterwards. It contains every usable timeline plugin, or one DefaultTimeLinePlugin when
        /// the folder had none.
        /// </summary>
        private static List<ModuleInterface.ITimeLinePlugin> instances = null;

        /// <summary>
        /// 获取ModuleInterface.ITimeLinePlugin 实例，插件用户可以使用此方式获取实例，
        /// 也可以通过 Activator 类进行对象实例化（如 Activator.CreateInstance(Type) 方法，
        /// Activator.CreateInstance(Type, Boolean) 方法，或自动绑定），或使用反射来进行对象实例化。
        /// </summary>
        public static ModuleInterface.ITimeLinePlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The config is reloaded for this scan; only its PluginPath is used,
                            // as the folder to search.
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    // A file that cannot be loaded as an assembly, or whose types
                                    // cannot all be resolved, throws. The empty catch below then
                                    // skips that file and continues with the next path.
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        if (IsAvailableTimeLine(type))
                                        {
                                            // Instance is read statically with a null target. A
                                            // matching type lacking a public Instance property
                                            // makes GetProperty return null. The call then throws
                                            // and the remaining types in this assembly are
                                            // skipped. Any value that is not a
                                            // ModuleInterface.ITimeLinePlugin turns into null
                                            // through as.
                                            ModuleInterface.ITimeLinePlugin target = type.GetProperty("Instance").GetValue(null, null) as ModuleInterface.ITimeLinePlugin;
                                            // The first usable plugin, ordered by file path and
                                            // then by type order inside the assembly, is returned
                                            // immediately from within the lock.
                                            if (target != null)
                                                return target;
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }

                    }
                }

                // Only reached if no plugin was returned. The default is created and stored in
                // instance, so every later read returns that same default without scanning the
                // folder again.
                if (instance == null)
                {
                    instance = new DefaultTimeLinePlugin();
                }
                return instance;
            }
        }
        /// <summary>
        /// 获取ModuleInterface.ITimeLinePlugin 实例，插件用户可以使用此方式获取实例，
        /// 也可以通过 Activator 类进行对象实例化（如 Activator.CreateInstance(Type) 方法，
        /// Activator.CreateInstance(Type, Boolean) 方法，或自动绑定），或使用反射来进行对象实例化。
        /// </summary>
        public static List<ModuleInterface.ITimeLinePlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            // Assigned before the scan, so another thread seeing a non-null list
                            // skips the scan and waits on the lock below until filling ends.
                            instances = new List<ModuleInterface.ITimeLinePlugin>();
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        if (IsAvailableTimeLine(type))
                                        {
                                            ModuleInterface.ITimeLinePlugin target = type.GetProperty("Instance").GetValue(null, null) as ModuleInterface.ITimeLinePlugin;
                                            // Collects every usable plugin from every file. For
                                            // example, two files each with one plugin type give a
                                            // two-element list in file order.
                                            if (target != null)
                                                instances.Add(target);
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                    }
                }

                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    // Example: no matching types leaves Count at 0, so the caller gets a single
                    // DefaultTimeLinePlugin in the list. Later reads see Count 1 and add nothing
                    // more.
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultTimeLinePlugin());
                    }
                }
                return instances;
            }
        }
        /// <summary>
        /// Tests only the interface's simple Name, so an ITimeLinePlugin from any namespace counts
        /// here. The as cast on the Instance value is what checks the real ModuleInterface type.
        /// </summary>
        private static bool IsAvailableTimeLine(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            // GetInterfaces lists interfaces from base classes as well, so a class deriving from a
            // timeline plugin also matches.
            foreach (Type i in interfaces)
            {
                if (i.Name == "ITimeLinePlugin")
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 用户没有没有实现ModuleInterface.ITimeLinePlugin的情况下的实现
        /// </summary>
        private class DefaultTimeLinePlugin : ModuleInterface.ITimeLinePlugin
        {
            #region 时间轴事件
            #region 帧
            /// <summary>
            /// 时间轴帧选中项变化时通知
            /// </summary>
            /// <param name="changed">帧</param>
            public event Action<int> FrameSelectedIndexChanged;

            /// <summary>
            /// 移帧时候通知播放物体位置发生变化
            /// </summary>
            /// <param name="changed">物体</param>
            public event Action<EMaterial> MaterialIndexChanged;

            #endregion
            #region 物体
            /// <summary>
            /// 物体库中的物体被拖拽到时间轴上时，ITimeLinePlugin通知创建EMaterial
            /// </summary>
            public event Action<EMaterial> MaterialCreated;

            /// <summary>
            /// 选择的物体属性发生改变时，调用
            /// </summary>
            /// <param name="changed"></param>
            public event Action<EMaterial> MaterialChanged;

            /// <summary>
            /// 物体被删除时
            /// </summary>
            public event Action<EMaterial> MaterialDeleted;

            /// <summary>
            /// 物体被选中的时候
            /// </summary>
            public event Action<EMaterial> MaterialSelected;
            #endregion
            #region 关键帧
            /// <summary>
            /// 关键帧被创建的时候
            /// </summary>
            public event Action<EKeyFrame> KeyFrameCreated;
            /// <summary>
            /// 关键帧被修改的时候
            /// </summary>
            public event Action<EKeyFrame> KeyFrameChanged;
            /// <summary>
            /// 关键帧被删除的时候
            /// </summary>
            public event Action<EKeyFrame> KeyFrameDeleted;
            /// <summary>
            /// 关键帧被选择的时候
            /// </summary>
            public event Action<EKeyFrame> KeyFrameSelected;
            #endregion
            #region 过渡帧
            /// <summary>
            /// 过渡帧被删除的时候
            /// </summary>
            public event Action<ETweenFrame> TweenFrameDeleted;
            #endregion
            #endregion

            #region 时间轴相关属性和方法
            /// <summary>
            /// 当前选中的帧
            /// </summary>
            public int CurrentFrameIndex
            {
                // Every read shows the not-found message box and then yields frame 0. Code that
                // polls this property while the default is active pops a box on each read.
                get { MessageBox.Show("无法找到ITimeLinePlugin插件"); return 0; }
            }
            #endregion
        }

    }
}
