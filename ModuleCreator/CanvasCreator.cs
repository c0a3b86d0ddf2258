/*
 * Finds canvas plugins by loading every file in the plugin folder named in the persisted XML
 * configuration and keeping types whose interfaces include one named ICanvasPlugin. Each such type
 * supplies its plugin object through a static Instance property. Instance hands back the first
 * object found, while Instances gathers all of them into one list that is cached after the first
 * read. Both properties lock on syncRoot and fall back to the nested DefaultCanvasPlugin when the
 * scan yields nothing, so neither returns null.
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
    public class CanvasCreator
    {
        /// <summary>
        /// Shared by Instance and Instances, so a scan started by one blocks the other until it
        /// ends.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Set only to the fallback at the end of Instance; once it holds a value, later reads of
        /// Instance return it without scanning.
        /// </summary>
        private static ICanvasPlugin instance;
        /// <summary>
        /// Filled once by Instances and then returned as the same list object on every later call,
        /// so a change one caller makes to it is seen by all callers.
        /// </summary>
        private static List<ICanvasPlugin> instances;

        public static ICanvasPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The plugin folder comes from the XML configuration, which is read
                            // again each time this scan runs; each file listed under that folder
                            // is tried as an assembly.
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                // Any exception while loading or reading a file is swallowed and
                                // the scan moves on to the next path; types after the failing one
                                // in that file are not examined.
                                try
                                {
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找ICanvasPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableCanvas(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取插件实例
                                            // Reads the static property with no target object; the
                                            // as-cast turns a value of any other type into null,
                                            // and that type is passed over.
                                            ICanvasPlugin target = pi.GetValue(null, null) as ICanvasPlugin;

                                            if (target != null)
                                            {
                                                // The first match wins, counting files in listed
                                                // order and types within each file; later files are
                                                // not opened.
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
                // Reached when no plugin was returned above; the fallback is stored here so that
                // later calls skip the scan.
                if (instance == null)
                    instance = new DefaultCanvasPlugin();
                return instance;
            }
        }

        public static List<ICanvasPlugin> Instances
        {
            get
            {


                if (instances == null)
                {
                    lock (syncRoot)
                    {

                        if (instances == null)
                        {
                            instances = new List<ICanvasPlugin>();
                            // Unlike Instance, this scan keeps every matching plugin, in the order
                            // it meets them, instead of stopping at the first.
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找ICanvasPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableCanvas(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取首次加载的插件实例
                                            // Entries are added without a duplicate check, so each
                                            // matching type with a non-null Instance contributes
                                            // its own entry.
                                            ICanvasPlugin target = pi.GetValue(null, null) as ICanvasPlugin;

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

                // An empty scan leaves exactly one default entry, so callers always get at least
                // one item.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultCanvasPlugin());
                    }
                }

                return instances;
            }
        }

        /// <summary>
        /// Compares only the interface's simple name, so an interface called ICanvasPlugin from any
        /// namespace qualifies; the as-cast where Instance is read confirms the real type. Example:
        /// a type implementing IDisposable and ICanvasPlugin returns true when the loop reaches the
        /// second interface.
        /// </summary>
        static bool IsAvailableCanvas(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            foreach (Type type in interfaces)
            {
                if (type.Name == "ICanvasPlugin")
                {
                    return true;
                }
            }
            return false;
        }


        class DefaultCanvasPlugin : ICanvasPlugin
        {

            public event Action<ETweenFrame> TweenFrameCreated;
        }
    }
}
