/*
 * Finds the simulator plugin used to play scenes. Instance and Instances read PluginPath from the
 * MMtoolsConfig loaded by ObjectPersistence and load each file in that folder as an assembly. They
 * pick types implementing an interface named ISimulatorPlugin and take the value of each type's
 * static Instance property. Instance gives one plugin and Instances a list; both share syncRoot.
 * When no plugin is usable they fall back to the private DefaultSimulatorPlugin, which only
 * reports that the plugin is missing.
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
    public class SimulatorCreator
    {
        #region 单例模式
        /// <summary>
        /// Guards the scan in Instance and the building of the list in Instances, so the two do not
        /// run at once.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// 用户没有给出实现ModuleInterface.ISimulatorPlugin接口的类时模拟器使用默认ModuleInterface.ISimulatorPlugin 实现类
        /// </summary>
        private static ModuleInterface.ISimulatorPlugin instance = null;
        /// <summary>
        /// Built on the first read of Instances and reused afterwards. It holds the found plugins
        /// or a lone DefaultSimulatorPlugin.
        /// </summary>
        private static List<ModuleInterface.ISimulatorPlugin> instances = null;

        /// <summary>
        /// 获取ModuleInterface.ISimulatorPlugin 实例，插件用户可以使用此方式获取实例，
        /// 也可以通过 Activator 类进行对象实例化（如 Activator.CreateInstance(Type) 方法，
        /// Activator.CreateInstance(Type, Boolean) 方法，或自动绑定），或使用反射来进行对象实例化。
        /// </summary>
        public static ModuleInterface.ISimulatorPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // PluginPath is taken from a freshly loaded config each time a scan
                            // runs.
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    // Load or type-loading errors throw into the empty catch
                                    // below. That file is skipped and the next path is tried.
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        if (IsAvailableSimulator(type))
                                        {
                                            // Reads the static Instance of the matching type. A
                                            // type without a public Instance property makes
                                            // GetProperty return null, the call throws, and the
                                            // remaining types of this file are skipped.
                                            ModuleInterface.ISimulatorPlugin target = type.GetProperty("Instance").GetValue(null, null) as ModuleInterface.ISimulatorPlugin;
                                            // Returns the first usable plugin found, by file order
                                            // then type order, from inside the lock.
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

                // Only reached when the scan found nothing. The default is stored here, so later
                // reads return it without scanning again.
                if (instance == null)
                {
                    instance = new DefaultSimulatorPlugin();
                }
                return instance;
            }
        }
        /// <summary>
        /// 获取ModuleInterface.ISimulatorPlugin 实例，插件用户可以使用此方式获取实例，
        /// 也可以通过 Activator 类进行对象实例化（如 Activator.CreateInstance(Type) 方法，
        /// Activator.CreateInstance(Type, Boolean) 方法，或自动绑定），或使用反射来进行对象实例化。
        /// </summary>
        public static List<ModuleInterface.ISimulatorPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            // Assigned before filling, so a concurrent caller passes the null
                            // checks and then waits on the lock further down.
                            instances = new List<ModuleInterface.ISimulatorPlugin>();
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        if (IsAvailableSimulator(type))
                                        {
                                            ModuleInterface.ISimulatorPlugin target = type.GetProperty("Instance").GetValue(null, null) as ModuleInterface.ISimulatorPlugin;
                                            // All usable plugins across all files are collected,
                                            // not just the first.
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
                    // An empty result becomes a one-element list with DefaultSimulatorPlugin, so
                    // callers never receive an empty list from here.
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultSimulatorPlugin());
                    }
                }
                return instances;
            }
        }
        /// <summary>
        /// Compares only the simple interface name, so any interface called ISimulatorPlugin
        /// qualifies. A non-matching Instance value is later turned into null by the as cast.
        /// </summary>
        private static bool IsAvailableSimulator(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            // Includes interfaces picked up from base classes, so derived plugin types also match.
            foreach (Type i in interfaces)
            {
                if (i.Name == "ISimulatorPlugin")
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 用户没有没有实现ModuleInterface.ISimulatorPlugin 的情况下的实现
        /// </summary>
        private class DefaultSimulatorPlugin : ModuleInterface.ISimulatorPlugin
        {
            #region 播放相关方法
            /// <summary>
            /// 模拟器播放场景
            /// </summary>
            /// <param name="sences"></param>
            public void SimulateSencePlay(List<ESence> sences)
            {
                // The scene list is ignored; nothing is played and the user only sees the
                // not-found message.
                MessageBox.Show("无法找到ISimulatorPlugin插件");
            }
            #endregion
        }
    }
}
