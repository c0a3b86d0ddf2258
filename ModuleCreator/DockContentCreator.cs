/*
 * Collects docking-panel plugins from the configured plugin folder and restores the saved window
 * layout from them. Instances loads each file, keeps types whose interfaces include one named
 * IDockContentPlugin and reads their static Instance property, caching the results in one list
 * guarded by syncRoot. LoadPluginDockContentUI relies on that list, mapping each saved panel entry
 * to the plugin whose full type name matches. When the scan finds nothing, a fallback entry keeps
 * the list non-empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using ModuleInterface;
using System.IO;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Reflection;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;

namespace ModuleCreator
{
    public class DockContentCreator
    {
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Null until the first read of Instances; afterwards the same list object is handed to
        /// every caller.
        /// </summary>
        private static List<IDockContentPlugin> instances;

        public static List<IDockContentPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {

                        if (instances == null)
                        {
                            instances = new List<IDockContentPlugin>();
                            // The configuration is read only during this first scan, because the
                            // list is cached afterwards.
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                // An exception anywhere in one file ends the work on that file and
                                // is discarded, so one unloadable file does not stop the others.
                                try
                                {
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找IDockContentPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailablePluginDockContent(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取首次加载的插件实例
                                            // Reads the static Instance property; a type without
                                            // it, such as an abstract base, gives none.
                                            IDockContentPlugin target = pi == null ? null : pi.GetValue(null, null) as IDockContentPlugin;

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

                // When nothing is found, a single default panel is added. Showing that panel only
                // warns the user.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultDockContentPlugin());
                    }
                }

                return instances;
            }
        }

        /// <summary>
        /// Compares interface simple names, so any interface named IDockContentPlugin counts; the
        /// as-cast in Instances still rejects values that are not the real interface type.
        /// </summary>
        static bool IsAvailablePluginDockContent(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            foreach (Type type in interfaces)
            {
                if (type.Name == "IDockContentPlugin")
                {
                    return true;
                }
            }
            return false;
        }

        public static void LoadPluginDockContentUI(DockPanel dockPanel)
        {
            // The layout file is looked for in the folder holding the running executable; when it
            // is missing, the dock panel keeps its current layout.
            string configFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DockPanel.config");
            if (File.Exists(configFile))
            {
                // Each persist string in the file is matched against plugin full type names; for
                // example, a saved entry A.B.Panel picks the plugin whose GetType().FullName is
                // exactly that text. A plugin that is not an IDockContent casts to null. Reading
                // Instances here starts the plugin scan if it has not run yet.
                dockPanel.LoadFromXml(configFile, persistString => Instances.FirstOrDefault(p => p.GetType().FullName == persistString) as IDockContent);
            }
        }

        /// <summary>
        /// Fallback entry; since it does not implement IDockContent, the layout loader above gets
        /// null for it.
        /// </summary>
        class DefaultDockContentPlugin : IDockContentPlugin
        {
            public void ShowDockContentUI(DockPanel dockPanel)
            {
                MessageBox.Show("无法找到IDockContentPlugin插件");
            }
        }

    }
}
