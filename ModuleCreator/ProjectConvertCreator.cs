/*
 * Finds project conversion plugins in the configured plugin folder and returns either the first
 * one or all of them. The scan loads each listed file as an assembly and keeps the types
 * implementing IProjectConvertPlugin. It takes the object from each kept type's static Instance
 * property. Failures on any file are swallowed, and the scan moves on to the next file. Instances
 * builds its list once under syncRoot and reuses it afterwards. When nothing is found,
 * DefaultProjectConvertPlugin fills in for both Instance and Instances.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ModuleInterface;
using Common;

namespace ModuleCreator
{
    public class ProjectConvertCreator
    {
        /// <summary>
        /// Guards the one-time building of instances and the empty-list check that follows it.
        /// </summary>
        private static object syncRoot = new object();

        private static IProjectConvertPlugin instance = null;
        public static IProjectConvertPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The first usable plugin wins, ordered by file and then by type
                            // within each file. It is returned from inside the lock.
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableProjectConvert(t))
                                        {
                                            // GetValue with a null target needs Instance to be
                                            // static. A missing or non-static property throws, and
                                            // the catch drops the rest of this assembly.
                                            IProjectConvertPlugin imsl = t.GetProperty("Instance").GetValue(null, null) as IProjectConvertPlugin;
                                            if (imsl != null)
                                                return imsl;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                }
                // Reached when the scan returned nothing or instance was already set. The fallback
                // is created only while instance is still null.
                if (instance == null)
                {
                    instance = new DefaultProjectConvertPlugin();
                }
                return instance;
            }
        }

        private static List<IProjectConvertPlugin> instances = null;
        public static List<IProjectConvertPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IProjectConvertPlugin>();
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableProjectConvert(t))
                                        {
                                            // Every match is added, so several conversion plugins
                                            // in the folder all appear, in scan order.
                                            IProjectConvertPlugin pcp = t.GetProperty("Instance").GetValue(null, null) as IProjectConvertPlugin;
                                            if (pcp != null)
                                                instances.Add(pcp);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                }
                // Keeps the list non-empty by adding the built-in converter.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultProjectConvertPlugin());
                    }
                }
                return instances;
            }
        }

        /// <summary>
        /// Checks the simple interface name only, not its namespace or assembly. The as cast that
        /// follows decides whether the object is usable as an IProjectConvertPlugin.
        /// </summary>
        private static bool IsAvailableProjectConvert(Type plugIn)
        {
            Type[] types = plugIn.GetInterfaces();
            foreach (Type t in types)
            {
                if (t.Name == "IProjectConvertPlugin")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 不依赖于插件的工程版本转换器
        /// </summary>
        private class DefaultProjectConvertPlugin : IProjectConvertPlugin
        {
        }
    }
}
