/*
 * Discovers material plugins by loading each file in the plugin folder named in the XML
 * configuration and keeping types whose interfaces include one named IMaterialPlugin. The plugin
 * object is read from each type's static Instance property. Instance yields the first such object,
 * Instances gathers every one into a list cached on first read, and both lock on syncRoot. When
 * nothing is found, the nested DefaultMaterialPlugin stands in, so neither property returns null.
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
    public class MaterialCreator
    {
        /// <summary>
        /// Both properties lock on this object, so a scan in one holds up the other.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Holds only the fallback; after it is stored, Instance stops scanning.
        /// </summary>
        private static IMaterialPlugin instance;
        /// <summary>
        /// Built once on the first read of Instances and then shared by all later callers as the
        /// same list object.
        /// </summary>
        private static List<IMaterialPlugin> instances;

        public static IMaterialPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The configuration is loaded fresh for this scan; every file listed
                            // under the plugin path is tried as an assembly.
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    // A file that is not a loadable assembly throws; the empty
                                    // catch moves on to the next path.
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找IMaterialPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableMaterial(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取插件实例
                                            // Reads the property statically; values that cannot be
                                            // cast to IMaterialPlugin become null and are passed
                                            // over.
                                            IMaterialPlugin target = pi.GetValue(null, null) as IMaterialPlugin;

                                            if (target != null)
                                            {
                                                // Returns on the first usable plugin, leaving the
                                                // remaining types and files unexamined.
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
                // Reached when the scan returned nothing; for example, an empty plugin folder
                // leads straight here and stores the fallback for later calls.
                if (instance == null)
                    instance = new DefaultMaterialPlugin();
                return instance;
            }
        }

        public static List<IMaterialPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IMaterialPlugin>();
                            var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (var path in paths)
                            {
                                try
                                {
                                    var plugin = Assembly.LoadFile(path);
                                    var types = plugin.GetTypes();
                                    //程序开始找IMaterialPlugin插件
                                    foreach (var type in types)
                                    {
                                        if (IsAvailableMaterial(type))
                                        {
                                            PropertyInfo pi = type.GetProperty("Instance");

                                            #region 获取首次加载的插件实例
                                            // Collects every usable plugin, one entry per matching
                                            // type, without removing duplicates.
                                            IMaterialPlugin target = pi.GetValue(null, null) as IMaterialPlugin;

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
                // Ensures a single default entry when the scan found nothing.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultMaterialPlugin());
                    }
                }

                return instances;
            }
        }

        /// <summary>
        /// Checks simple interface names only, so the namespace of IMaterialPlugin is not compared.
        /// </summary>
        static bool IsAvailableMaterial(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            foreach (Type type in interfaces)
            {
                if (type.Name == "IMaterialPlugin")
                {
                    return true;
                }
            }
            return false;
        }


        class DefaultMaterialPlugin : IMaterialPlugin
        {

            public event Action<EMaterial> MaterialSelected;
        }
    }
}
