/*
 * Locates save/load handlers among the assemblies in the configured plugin folder, and offers
 * either one of them or all of them. Instance returns the first object implementing
 * IModuleSaveLoad that a type's static Instance property yields. Instances collects all such
 * objects into a list built once under syncRoot. When the scan finds none, a built-in handler
 * takes their place; its InfoSave and InfoLoad do nothing. Callers can therefore invoke either
 * method without first checking that a plugin was loaded.
 */
using System;
using System.Collections.Generic;
using ModuleInterface;
using System.Reflection;
using Common;

namespace ModuleCreator
{
    public class ModuleSaveLoadCreator
    {
        private static object syncRoot = new object();

        private static IModuleSaveLoad instance = null;
        public static IModuleSaveLoad Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The same PluginPath folder as the menu plugins is scanned. Every
                            // listed file is tried, and a file that fails to load is skipped by
                            // the catch.
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableModuleSaveLoad(t))
                                        {
                                            // A type lacking a public static Instance property
                                            // makes GetValue throw, which abandons the remaining
                                            // types of this assembly.
                                            IModuleSaveLoad imsl = t.GetProperty("Instance").GetValue(null, null) as IModuleSaveLoad;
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
                // Reached when the scan returned nothing or instance was already set. Only in the
                // first case is the do-nothing handler created and stored.
                if (instance == null)
                {
                    instance = new DefaultModuleSaveLoad();
                }
                return instance;
            }
        }

        private static List<IModuleSaveLoad> instances = null;
        public static List<IModuleSaveLoad> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IModuleSaveLoad>();
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableModuleSaveLoad(t))
                                        {
                                            // All matches from all files are kept in folder order,
                                            // so a caller of Instances gets every handler found,
                                            // not just the first.
                                            IModuleSaveLoad imsl = t.GetProperty("Instance").GetValue(null, null) as IModuleSaveLoad;
                                            if (imsl != null)
                                                instances.Add(imsl);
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
                // Ensures the list always has at least one handler to call.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultModuleSaveLoad());
                    }
                }
                return instances;
            }
        }

        /// <summary>
        /// Matching is by simple interface name only. A type with an unrelated interface of that
        /// name passes here but yields null from the as cast, so it is not added.
        /// </summary>
        private static bool IsAvailableModuleSaveLoad(Type plugIn)
        {
            Type[] types = plugIn.GetInterfaces();
            foreach (Type t in types)
            {
                if (t.Name == "IModuleSaveLoad")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fallback handler. Both methods return at once, so saving or loading with no plugin
        /// present does nothing and reports nothing.
        /// </summary>
        private class DefaultModuleSaveLoad : IModuleSaveLoad
        {

            #region IModuleSaveLoad 成员

            public void InfoSave()
            {
                return;
            }

            public void InfoLoad()
            {
                return;
            }

            #endregion
        }
    }
}
