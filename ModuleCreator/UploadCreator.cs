/*
 * Finds upload add-ins in the folder named by the config's PluginPath. Any type that declares an
 * interface named IUploadPlugin is a candidate, and its static Instance property supplies the
 * object. Instance returns the first such object found, while Instances gathers all of them into a
 * list built once by its own scan. Both properties share one lock object and the same name test,
 * and both fall back to the inner DefaultUploadPlugin when the scan yields nothing.
 */
using GlobalPublic;
using ModuleInterface;
using System.Collections.Generic;
using System.Reflection;
using System;
using Common;
using ObjectPersistenceLib;

namespace ModuleCreator
{
    /// <summary>
    /// 上传工厂，利用反射查找所有文件，并从中找出类名相同且继承IUploadPlugin，
    /// 取Instance属性返回给UploadCreator的Instance（当然UploadCreator也有一个Instance）
    /// ，如果没查找到从ModuleInterface中找一个IUploadPlugin(也就直接走下面的return instance;）
    /// </summary>
    public class UploadCreator
    {

        /// <summary>
        /// Set only by the fallback branch; an add-in found by the scan is returned without being
        /// stored here.
        /// </summary>
        private static IUploadPlugin instance ;
        private static readonly object syncRoot = new object();
        public static IUploadPlugin Instance
        {
            get
            {
               

                // Because a found add-in is not stored, this field stays null after a successful
                // scan, and each later read takes the lock and scans the folder again.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // The path comes from PluginPath, not the PluginSpecialEffectPath used
                            // for special effects, and is reloaded from XML on each scan.
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                // A load or reflection failure drops the rest of that file and
                                // moves on to the next path.
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type plugIn in types)
                                    {
                                        if (IsAvailableUpload(plugIn))
                                        {
                                            // The property is read with a null target, so it must
                                            // be public and static. A missing or non-static
                                            // Instance throws, and the catch skips the rest of
                                            // that file.
                                            IUploadPlugin iPlugin = plugIn.GetProperty("Instance").GetValue(null, null) as IUploadPlugin;
                                            if (iPlugin != null)
                                            {
                                                // Returning from inside the lock releases it. The
                                                // first qualifying type in folder and type order
                                                // wins, and files after it are not loaded.
                                                return iPlugin;
                                            }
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
                // Reached only when the scan found nothing; storing the default lets later reads
                // return it without scanning.
                if (instance == null)
                {
                    instance = new DefaultUploadPlugin();
                }
                return instance;
            }





        }

        /// <summary>
        /// Filled by its own scan, independent of the Instance property, so the two can be built at
        /// different times from the same folder.
        /// </summary>
        private static List<IUploadPlugin> instances ;
        public static List<IUploadPlugin> Instances
        {
            get
            {

                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IUploadPlugin>();
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type plugIn in types)
                                    {
                                        if (IsAvailableUpload(plugIn))
                                        {
                                            // Each add-in object comes from its type's static
                                            // Instance property rather than a new construction.
                                            IUploadPlugin iPlugin = plugIn.GetProperty("Instance").GetValue(null, null) as IUploadPlugin;
                                            if (iPlugin != null)
                                            {
                                                instances.Add(iPlugin);
                                            }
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

                // An empty result becomes a list holding just the default, so the list is never
                // empty once built.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultUploadPlugin());

                    }
                }
                return instances;
            }





        }


        private static bool IsAvailableUpload(Type plugIn)
        {
            Type[] types = plugIn.GetInterfaces();

            foreach (Type type in types)
            {
                // Only the interface's simple name is compared, so an IUploadPlugin from any
                // namespace passes. The as-cast at the call site then drops objects that are not
                // this assembly's IUploadPlugin.
                if (type.Name == "IUploadPlugin")
                {
                    return true;
                }
            }
            return false;


        }

        /// <summary>
        /// Declares no members of its own; both properties fall back to it when no add-in
        /// qualifies.
        /// </summary>
        class DefaultUploadPlugin : IUploadPlugin
        {


        }
    }
}
