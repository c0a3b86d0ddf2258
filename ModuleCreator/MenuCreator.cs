/*
 * Finds menu plugins in the configured plugin folder and hands them out singly, as a full list, or
 * filtered by name or parent name. Instance and Instances scan the same way: each listed file is
 * loaded as an assembly, and each type implementing IMenuPlugin supplies its object through a
 * static Instance property. Instance stops at the first plugin found. Instances gathers all of
 * them into one list, built once under syncRoot and reused. When nothing is found, a fallback
 * plugin stands in; it answers each member with a message box, and its getters then throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ModuleInterface;
using Common;

namespace ModuleCreator
{
    public class MenuCreator
    {
        /// <summary>
        /// One lock serves both Instance and Instances, so a scan running for one blocks the other.
        /// </summary>
        private static object syncRoot = new object();

        private static IMenuPlugin instance = null;
        public static IMenuPlugin Instance
        {        
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Folder order decides the winner. The first type, in the first
                            // loadable file, that yields an IMenuPlugin is returned straight from
                            // inside the lock.
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach(string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableMenuPlugin(t))
                                        {
                                            // Reads a static property named Instance. If the type
                                            // has none, GetProperty gives null and GetValue
                                            // throws, so the catch skips the rest of that
                                            // assembly.
                                            IMenuPlugin m = t.GetProperty("Instance").GetValue(null, null) as IMenuPlugin;
                                            if (m != null)
                                                return m;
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
                // is created only in the first case.
                if (instance == null)
                {
                    instance = new DefaultMenuPlugin();
                }
                return instance;
            }
        }

        private static List<IMenuPlugin> instances = null;
        public static List<IMenuPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IMenuPlugin>();
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableMenuPlugin(t))
                                        {
                                            // Every matching type across every file is added, so
                                            // two plugins in different files both appear, in
                                            // folder order.
                                            IMenuPlugin m = t.GetProperty("Instance").GetValue(null, null) as IMenuPlugin;
                                            if (m != null)
                                                instances.Add(m);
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
                // Guarantees at least one entry, so callers never see an empty list. A lone
                // fallback entry means no add-in was found.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultMenuPlugin());
                    }
                }
                return instances;
            }
        }

        /// <summary>
        /// Checks only the simple interface name. A type whose same-named interface is a different
        /// one still passes here, but the as cast after it returns null, so nothing is added.
        /// </summary>
        private static bool IsAvailableMenuPlugin(Type plugIn)
        {
            Type[] types = plugIn.GetInterfaces();
            foreach (Type t in types)
            {
                if (t.Name == "IMenuPlugin")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first plugin whose MenuName equals name, or null. If the list holds only the
        /// fallback, reading its MenuName shows a message box and throws instead of returning.
        /// </summary>
        public static IMenuPlugin GetMenuByName(string name)
        {
            return Instances.FirstOrDefault(m => m.MenuName == name);
        }

        /// <summary>
        /// Filters on MenuParentName and copies the matches into a new list. A null name selects
        /// plugins whose parent name is null. With only the fallback present, this throws just as
        /// GetMenuByName does.
        /// </summary>
        public static List<IMenuPlugin> GetMenusByParentName(string name)
        {
            return Instances.Where(m => m.MenuParentName == name).ToList();
        }
        /// <summary>
        /// Hands out a copy of the shared list, so adding or removing items on it leaves Instances
        /// unchanged. The plugin objects inside are still shared.
        /// </summary>
        public static List<IMenuPlugin> GetAllMenus
        {
            get
            {
                return Instances.ToList();
            }
        }


        /// <summary>
        /// Stands in when no menu plugin is loaded. Each property getter shows a message box and
        /// then throws NotImplementedException, so callers reading menu data from it must expect
        /// the exception.
        /// </summary>
        private class DefaultMenuPlugin : IMenuPlugin
        {
            #region IMenuPlugin 成员

            public int ZIndex
            {
                get 
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }

            public string MenuName
            {
                get 
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }

            public string MenuText
            {
                get 
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }

            public Keys MenuShortcutKeys
            {
                get
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException();
                }
            }

            public string MenuParentName
            {
                get 
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }


            public List<IMenuPlugin> MenuSubitem
            {
                get
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }

            /// <summary>
            /// Unlike the getters, a click does not throw. A menu item wired to the fallback only
            /// shows the message and returns, as the MenuTag setter also does.
            /// </summary>
            public void MenuClick(object sender)
            {
                MessageBox.Show("无法找到IMenuPlugin插件");
            }

            public bool MenuVisible
            {
                get 
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }

            public bool MenuEnable
            {
                get
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
            }

            public object MenuTag
            {
                get
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                    throw new NotImplementedException(); 
                }
                set
                {
                    MessageBox.Show("无法找到IMenuPlugin插件");
                }
            }

            #endregion
        }
    }
}
