/*
 * Finds the scene plugin the rest of the program talks to. Both public properties read PluginPath
 * from the MMtoolsConfig loaded by ObjectPersistence, load each file found in that folder as an
 * assembly, and test every type for an interface named ISencePlugin. For each matching type they
 * read its static Instance property and keep the value if it casts to
 * ModuleInterface.ISencePlugin. Instance yields one plugin and Instances yields a list; both share
 * syncRoot. When nothing is found, both fall back to the private DefaultSencePlugin, whose members
 * mostly just show a not-found message box.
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
    /// <summary>
    /// 从dll中获取ModuleInterface.ISencePlugin的实现；如果dll中没有实现，则使用默认实现
    /// </summary>
    public class SenceCreator
    {
        #region 单例模式
        /// <summary>
        /// One lock shared by Instance and Instances, so their folder scans and the list fallback
        /// never run at the same time.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// 用户没有给出实现ModuleInterface.ISencePlugin接口的类时场景使用默认ModuleInterface.ISencePlugin 实现类
        /// </summary>
        private static ModuleInterface.ISencePlugin instance = null;
        /// <summary>
        /// Filled by the first read of Instances and then handed back as the same list object on
        /// every later read. It holds the plugins found, or a single DefaultSencePlugin when none
        /// were.
        /// </summary>
        private static List<ModuleInterface.ISencePlugin> instances = null;

        /// <summary>
        /// 获取ModuleInterface.ISencePlugin 实例，插件用户可以使用此方式获取实例，
        /// 也可以通过 Activator 类进行对象实例化（如 Activator.CreateInstance(Type) 方法，
        /// Activator.CreateInstance(Type, Boolean) 方法，或自动绑定），或使用反射来进行对象实例化。
        /// </summary>
        public static ModuleInterface.ISencePlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The config is loaded again for this scan. The folder path comes from
                            // its PluginPath.
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    // A file that is not a loadable assembly throws here, and the
                                    // empty catch moves on to the next path. So does one where
                                    // GetTypes cannot load every type.
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        if (IsAvailableSence(type))
                                        {
                                            // Instance is read as a static property, with a null
                                            // target. If a matching type has no public property
                                            // named Instance, GetProperty returns null and the
                                            // call throws, which drops the rest of this file's
                                            // types. A value of any other type becomes null
                                            // through as.
                                            ModuleInterface.ISencePlugin target = type.GetProperty("Instance").GetValue(null, null) as ModuleInterface.ISencePlugin;
                                            // The first usable plugin wins, in file order and then
                                            // type order. It is returned straight from inside the
                                            // loop and the lock.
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

                // Reached only when the scan returned nothing. The default is made here and stored
                // in instance, so later reads skip the scan and get the same default.
                if (instance == null)
                {
                    instance = new DefaultSencePlugin();
                }
                return instance;
            }
        }
        /// <summary>
        /// 获取ModuleInterface.ISencePlugin 实例，插件用户可以使用此方式获取实例，
        /// 也可以通过 Activator 类进行对象实例化（如 Activator.CreateInstance(Type) 方法，
        /// Activator.CreateInstance(Type, Boolean) 方法，或自动绑定），或使用反射来进行对象实例化。
        /// </summary>
        public static List<ModuleInterface.ISencePlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            // The list is assigned before the scan fills it. A second caller that
                            // sees it non-null skips the scan and goes to the lock below.
                            instances = new List<ModuleInterface.ISencePlugin>();
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        if (IsAvailableSence(type))
                                        {
                                            ModuleInterface.ISencePlugin target = type.GetProperty("Instance").GetValue(null, null) as ModuleInterface.ISencePlugin;
                                            // Every usable plugin from every file is kept, so a
                                            // folder with two plugin files gives a list of two, in
                                            // file order.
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
                    // Example: a folder with no matching types leaves Count at 0, so the caller
                    // gets a one-element list holding DefaultSencePlugin. Later reads find Count
                    // at 1 and add nothing.
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultSencePlugin());
                    }
                }
                return instances;
            }
        }
        /// <summary>
        /// Matches on the interface's simple Name only, so an ISencePlugin from any namespace
        /// passes here. The as cast on the Instance value then turns anything that is not a
        /// ModuleInterface.ISencePlugin into null.
        /// </summary>
        private static bool IsAvailableSence(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            // GetInterfaces also returns interfaces inherited through base classes, so a subclass
            // of a plugin type matches too.
            foreach (Type i in interfaces)
            {
                if (i.Name == "ISencePlugin")
                    return true;
            }
            return false;
        }
        #endregion


        /// <summary>
        /// 用户没有没有实现ModuleInterface.ISencePlugin 的情况下的实现
        /// </summary>
        private class DefaultSencePlugin : ModuleInterface.ISencePlugin
        {
            /// <summary>
            /// 场景列表中新建的场景信息被通知时触发
            /// </summary>
            public event Action<ESence> SenceCreated;

            /// <summary>
            /// 场景列表中删除场景时触发
            /// </summary>
            public event Action<ESence> SenceDeleted;

            /// <summary>
            /// 场景列表中选中场景变化时触发
            /// </summary>
            public event Action<ESence> SenceSelected;

            /// <summary>
            /// 创建场景，只需输入场景的截图路径即可，制作截图，若场景截图为null则不创建
            /// </summary>
            /// <param name="senceImagePath">场景截图路径</param>
            public void CreateSence(string senceImagePath)
            {
                // Both CreateSence overloads ignore their argument and only show the not-found
                // message. No scene is created and no event is raised.
                MessageBox.Show("无法找到ISencePlugin插件");
            }
            /// <summary>
            /// 创建一个场景
            /// </summary>
            /// <param name="sence">新建的场景对象</param>
            public void CreateSence(ESence sence)
            {
                MessageBox.Show("无法找到ISencePlugin插件");
            }
            /// <summary>
            /// 获取或设置当前选择场景索引称
            /// </summary>
            public int CurrentSenceIndex
            {
                // The getter returns -1 with no message, so reading the index is silent while
                // setting it shows the message.
                get { return -1; }
                set { MessageBox.Show("无法找到ISencePlugin插件"); }
            }
            /// <summary>
            /// 当前场景对象
            /// </summary>
            public ESence CurrentSence
            {
                // Callers reading CurrentSence must handle null while the default is in use.
                get { return null; }
                set { MessageBox.Show("无法找到ISencePlugin插件"); }
            }

            /// <summary>
            /// 刷新场景截图
            /// </summary>
            /// <param name="sence"></param>
            public void RefreshSenceThumbnail(ESence sence)
            {
                MessageBox.Show("无法找到ISencePlugin插件");
            }
        }
    }
}
