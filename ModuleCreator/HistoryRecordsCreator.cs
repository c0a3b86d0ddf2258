/*
 * Locates the history-record plugin by loading each file in the configured plugin folder and
 * keeping types whose interfaces include one named IHistoryRecordsPlugin. The plugin object is
 * read from each type's static Instance property. Instance returns the first object found, and
 * Instances collects all of them into a list cached after its first read. Both properties lock on
 * the shared syncRoot and fall back to DefaultHistoryRecordsPlugin, which keeps no records, so
 * callers do not receive null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using ModuleInterface;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Reflection;
using CustomEntity;

namespace ModuleCreator
{
    /// <summary>
    /// 用于创建历史记录的插件接口
    /// </summary>
    public class HistoryRecordsCreator
    {
        /// <summary>
        /// One lock shared by both properties, so only one of them scans at a time.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Only ever set to the fallback; once it holds a value, Instance returns it without
        /// scanning the folder again.
        /// </summary>
        private static IHistoryRecordsPlugin instance;
        private static List<IHistoryRecordsPlugin> instances;

        public static IHistoryRecordsPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Each scan reads the configuration anew to find the plugin folder,
                            // then walks every file listed there.
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    // Non-assembly files and files whose types fail to load throw
                                    // here; the empty catch below skips them and the loop
                                    // continues with the next path.
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找IHistoryRecordsPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableHistoryRecords(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取插件实例
                                            // Static property read with no target object; a value
                                            // that is not an IHistoryRecordsPlugin becomes null
                                            // and the search goes on.
                                            IHistoryRecordsPlugin target = pi.GetValue(null, null) as IHistoryRecordsPlugin;

                                            if (target != null)
                                            {
                                                // The first usable plugin wins, counting files in
                                                // listed order and types within each file; the rest
                                                // are not examined.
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
                // Reached after a scan that returned nothing, or when the fallback is already
                // stored; in the first case the fallback is created and kept.
                if (instance == null)
                    instance = new DefaultHistoryRecordsPlugin();
                return instance;
            }
        }

        public static List<IHistoryRecordsPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IHistoryRecordsPlugin>();
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找IHistoryRecordsPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableHistoryRecords(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取首次加载的插件实例
                                            // Every matching type with a non-null Instance adds
                                            // one entry, with no duplicate check, so several
                                            // history plugins can sit in the list.
                                            IHistoryRecordsPlugin target = pi.GetValue(null, null) as IHistoryRecordsPlugin;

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
                // Guarantees at least one entry, so callers may take the first item without
                // checking for an empty list.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultHistoryRecordsPlugin());
                    }
                }

                return instances;
            }
        }

        /// <summary>
        /// True when any interface's simple name is IHistoryRecordsPlugin; namespace and assembly
        /// are not compared.
        /// </summary>
        static bool IsAvailableHistoryRecords(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            foreach (Type type in interfaces)
            {
                if (type.Name == "IHistoryRecordsPlugin")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fallback that keeps no history: pushed records are dropped and every read hands out a
        /// fresh placeholder.
        /// </summary>
        class DefaultHistoryRecordsPlugin : IHistoryRecordsPlugin
        {
            public void PushHisRecord(string operateName, Action operaAction)
            {
            }

            /// <summary>
            /// Returns a new Operate whose OperateAction is an empty lambda, so a caller can invoke
            /// it without a null check; nothing is removed, since nothing was stored.
            /// </summary>
            public Operate PopHisRecord()
            {
                return new Operate
                       {
                           OperateAction = () => { }
                       };
            }

            /// <summary>
            /// The index is ignored; any value, even negative or past the end, gets the same empty
            /// placeholder.
            /// </summary>
            public Operate GetHisRecord(int index)
            {
                return new Operate
                       {
                           OperateAction = () => { }
                       };
            }

            /// <summary>
            /// Replaying does nothing, because this fallback holds no records.
            /// </summary>
            public void DoHisRecord()
            {
            }

            /// <summary>
            /// Accepts any index without checking it and does nothing.
            /// </summary>
            public void DoHisRecord(int index)
            {
            }
        }
    }
}
