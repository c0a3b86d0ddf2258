/*
 * Creates information-display plugins by loading each file in the configured plugin folder and
 * constructing every type whose interfaces include one named IInfoDisplayPlugin. Nothing is cached
 * and no lock is taken: each read of Instance or Instances reads the configuration, scans the
 * folder and builds new objects. Instance returns the first object built or null, while Instances
 * returns all of them or a single message-box fallback.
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
    /// <summary>
    /// 用于创建信息显示工具的插件接口
    /// </summary>
    public class InfoDisplayCreator
    {
        public static IInfoDisplayPlugin Instance
        {
            get
            {
                // Each read repeats the full scan and constructs a new object, so two reads do not
                // give the same instance.
                var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                foreach (var path in paths)
                {
                    try
                    {
                        // A failure loading the file or constructing a type drops the rest of that
                        // file and is ignored.
                        var plugin = Assembly.LoadFile(path);
                        var types = plugin.GetTypes();
                        //程序开始找IInfoDisplayPlugin插件
                        foreach (var type in types)
                        {
                            if (IsAvailableInfoDisplay(type))
                            {
                                #region 获取首次加载的插件实例
                                // Here the object comes from constructing the type through the
                                // assembly with its public parameterless constructor, not from a
                                // static Instance property as in the other creators.
                                IInfoDisplayPlugin target = plugin.CreateInstance(type.FullName) as IInfoDisplayPlugin;

                                if (target != null)
                                {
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

                // No fallback on this path: an empty scan yields null, so callers must check the
                // result.
                return null;
            }
        }

        public static List<IInfoDisplayPlugin> Instances
        {
            get
            {
                // A new list on every read; changes a caller makes to it do not affect later
                // reads.
                List<IInfoDisplayPlugin> instances = new List<IInfoDisplayPlugin>();
                var paths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                foreach (var path in paths)
                {
                    try
                    {
                        var plugin = Assembly.LoadFile(path);
                        var types = plugin.GetTypes();
                        //程序开始找IInfoDisplayPlugin插件
                        foreach (var type in types)
                        {
                            if (IsAvailableInfoDisplay(type))
                            {
                                #region 获取首次加载的插件实例
                                IInfoDisplayPlugin target = plugin.CreateInstance(type.FullName) as IInfoDisplayPlugin;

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
                // The fallback is added only when no type could be constructed and cast.
                if (instances.Count == 0)
                {
                    instances.Add(new DefaultInfoDisplayPlugin());
                }

                return instances;
            }
        }

        /// <summary>
        /// Matches interfaces by simple name only; the as-cast after construction filters out
        /// objects that are not the real IInfoDisplayPlugin type.
        /// </summary>
        static bool IsAvailableInfoDisplay(Type plugIn)
        {
            Type[] interfaces = plugIn.GetInterfaces();
            foreach (Type type in interfaces)
            {
                if (type.Name == "IInfoDisplayPlugin")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each method ignores its text argument and shows the same fixed notice instead.
        /// </summary>
        class DefaultInfoDisplayPlugin : IInfoDisplayPlugin
        {
            public void ShowMessage(string msg)
            {
                MessageBox.Show("无法找到IInfoDisplayPlugin插件");
            }

            public void ShowWarning(string warn)
            {
                MessageBox.Show("无法找到IInfoDisplayPlugin插件");
            }

            public void ShowError(string err)
            {
                MessageBox.Show("无法找到IInfoDisplayPlugin插件");
            }
        }
    }
}
