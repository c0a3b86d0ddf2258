/*
 * Finds special-effect add-ins by scanning a configured plugin folder, loading each file as an
 * assembly and creating an object for each type that declares an interface named
 * ISpecialEffectsPlugin. The Instances property builds this list once, under a lock with a null
 * test before and after taking it. It then adds an inner default implementation when the list is
 * empty. GetISpecialEffectsPlugin searches that list by Text, so the first call to either public
 * member starts the folder scan.
 */
using ModuleInterface;
using Common;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;
using System.Windows.Forms;

namespace ModuleCreator
{

    public class SpecialEffectsCreator
    {

        private static ISpecialEffectsPlugin instance ;

        private static readonly object syncRoot = new object();
        /// <summary>
        /// Null until Instances is first read; after that it holds the add-ins loaded from the
        /// folder, or the single default.
        /// </summary>
        private static List<ISpecialEffectsPlugin> instances ;
        public static List<ISpecialEffectsPlugin> Instances
        {
            get
            {

                // The outer test lets later reads skip the lock; the repeated test inside the lock
                // stops a thread that waited there from scanning a second time.
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<ISpecialEffectsPlugin>();
                            // The config is read from XML only during this first build, so a later
                            // change to the effect path has no effect on the cached list.
                            List<string> dllFilePaths = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginSpecialEffectPath);
                            foreach (string dllPath in dllFilePaths)
                            {
                                // A file that fails to load, or whose types or objects cannot be
                                // created, is passed over silently. Add-ins already added from
                                // that file stay in the list.
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dllPath);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type plugIn in types)
                                    {
                                        if (IsAvailableSpecialEffects(plugIn))
                                        {
                                            // Assembly.CreateInstance uses the type's public
                                            // parameterless constructor. The as-cast drops any
                                            // type whose matching interface is only another
                                            // interface with the same simple name.
                                            ISpecialEffectsPlugin iPlugin = assembly.CreateInstance(plugIn.FullName) as ISpecialEffectsPlugin;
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

                // With no add-ins loaded, the list gets a single do-nothing default so callers
                // always find at least one entry.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new DefaultSpecialEffectsPlugin());

                    }
                }
                return instances;
            }
        }

        private static bool IsAvailableSpecialEffects(Type plugIn)
        {
            // Matching on the simple name ignores namespace and assembly, so any interface called
            // ISpecialEffectsPlugin qualifies here.
            Type[] types = plugIn.GetInterfaces();

            foreach (Type type in types)
            {
                if (type.Name == "ISpecialEffectsPlugin")
                {
                    return true;
                }
            }
            return false;


        }

        /// <summary>
        /// Returns null for a null effect, and also when no add-in's Text equals the effect's Text.
        /// When several match, the one loaded first wins.
        /// </summary>
        public static ISpecialEffectsPlugin GetISpecialEffectsPlugin(ESpecialEffect eSpecialEffect)
        {
            if (eSpecialEffect == null)
            {
                return null;
            }
            return Instances.FirstOrDefault(s => s.Text == eSpecialEffect.Text);
        }

        /// <summary>
        /// 默认提供的方法为空方法
        /// </summary>
        class DefaultSpecialEffectsPlugin : ISpecialEffectsPlugin
        {

            /// <summary>
            /// The default returns null here and from EffectKeyFrames, so callers that receive it
            /// must handle null results.
            /// </summary>
            public ToolStripMenuItem SpecialEffectToolStripMenuItem
            {
                get { return null; }
            }

            public string Text
            {
                get
                {
                    return "";

                }
            }

            public List<EKeyFrame> EffectKeyFrames(EKeyFrame eKeyFrame)
            {
                
                    
                    return null;
                
            }
        }
    }
}
