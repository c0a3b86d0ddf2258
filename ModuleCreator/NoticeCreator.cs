/*
 * Discovers notice plugins by scanning the configured plugin folder for types whose interfaces
 * include one named INoticePlugin. Each matching type supplies its object through a static
 * Instance property. Instance returns the first object found, while Instances keeps every one in a
 * list built on first read; both guard their scans with syncRoot. An empty scan leaves
 * DefaultNotice in place of a real plugin, so neither property returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using ModuleInterface;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Reflection;

namespace ModuleCreator
{
    public class NoticeCreator
    {
        /// <summary>
        /// Shared lock for Instance and Instances, so their scans do not run at the same time.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Receives only DefaultNotice; once it is set, Instance no longer scans.
        /// </summary>
        private static INoticePlugin instance;
        /// <summary>
        /// Cached list built by the first read of Instances; all callers share the same object.
        /// </summary>
        private static List<INoticePlugin> instances;

        public static INoticePlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Each scan reloads the configuration to get the plugin folder.
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    // Files that are not assemblies, or whose types cannot all be
                                    // loaded, throw and are skipped by the catch below.
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找INoticePlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableNotice(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取插件实例
                                            // A value of another type casts to null and the search
                                            // moves on to the next type.
                                            INoticePlugin target = pi.GetValue(null, null) as INoticePlugin;

                                            if (target != null)
                                            {
                                                // The first usable plugin, in listed file order,
                                                // ends the search.
                                                return target;
                                            }
                                            #endregion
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
                // An empty or failed scan lands here, and the fallback is stored for later calls.
                if (instance == null)
                    instance = new DefaultNotice();
                return instance;
            }
        }

        public static List<INoticePlugin> Instances
        {
            get
            {


                if (instances == null)
                {
                    lock (syncRoot)
                    {

                        if (instances == null)
                        {
                            instances = new List<INoticePlugin>();
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找INoticePlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableNotice(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取首次加载的插件实例
                                            // Every type with a usable Instance adds its own
                                            // entry, so several notice plugins can be kept side by
                                            // side.
                                            INoticePlugin target = pi.GetValue(null, null) as INoticePlugin;

                                            if (target != null)
                                            {
                                                instances.Add(target);

                                            }
                                            #endregion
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

                // When nothing is found, one default is added. Every lifecycle call on it shows a
                // message box.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultNotice());
                    }
                }

                return instances;
            }
        }

        /// <summary>
        /// Looks only at simple interface names, so an INoticePlugin from any namespace matches.
        /// </summary>
        static bool IsAvailableNotice(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            foreach (Type type in interfaces)
            {
                if (type.Name == "INoticePlugin")
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Fallback used when no notice plugin is found.
        /// </summary>
        class DefaultNotice : INoticePlugin
        {
            public void Loaded()
            {
                MessageBox.Show("无法找到INotice插件");
            }


            public void Initialize()
            {
                MessageBox.Show("无法找到INotice插件");            
            }

            public void RegisterEvents()
            {
                MessageBox.Show("无法找到INotice插件");
            }

            public void TriggerModuleEvent()
            {
                MessageBox.Show("无法找到INotice插件");
            }

            /// <summary>
            /// Leaves e untouched, so the fallback does not cancel the closing form.
            /// </summary>
            public void MainClosing(FormClosingEventArgs e)
            {
                MessageBox.Show("无法找到INotice插件");
            }


            
        }
    }
}
