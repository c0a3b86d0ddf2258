/*
 * Gathers scene-transition effect plugins into one shared list and picks one of them by its Text.
 * The list is built on the first read of Instances. The built-in default goes in first. Then come
 * the types, in each file of the configured effect folder, that implement
 * IChangeSenceEffectsPlugin and can be created with CreateInstance. GetIChangeSenceEffectsPlugin
 * searches that list, so its first call triggers the folder scan. Files or types that throw while
 * loading are passed over without any message.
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
    public class ChangeSenceEffectsCreator
    {
        private static object syncRoot = new object();
        /// <summary>
        /// Created along with the class's static fields, so one object serves two roles: the answer
        /// for a null selection and the entry at index 0 of Instances.
        /// </summary>
        static DefaultChangeSenceEffectsPlugin changeSenceDefault = new DefaultChangeSenceEffectsPlugin();
        private static List<IChangeSenceEffectsPlugin> instances = null;
        public static List<IChangeSenceEffectsPlugin> Instances
        {
            get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IChangeSenceEffectsPlugin>();
                            instances.Add(changeSenceDefault);
                            // The folder comes from PluginChangeSenceEffectPath of the loaded
                            // MMtoolsConfig. Each listed file is tried as an assembly, and a file
                            // that is not one throws and is skipped by the catch.
                            List<string> listdlls = Tools.GetFolderAllFiles(ObjectPersistenceLib.ObjectPersistence<GlobalPublic.MMtoolsConfig>.LoadFromXML().PluginChangeSenceEffectPath);
                            foreach (string dll in listdlls)
                            {
                                try
                                {
                                    Assembly assembly = Assembly.LoadFile(dll);
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type t in types)
                                    {
                                        if (IsAvailableChangeSenceEffects(t))
                                        {
                                            // CreateInstance needs a public parameterless
                                            // constructor. Abstract types, or interfaces that
                                            // inherit IChangeSenceEffectsPlugin, throw here, and
                                            // the catch then drops the remaining types of that
                                            // assembly, not only this one.
                                            IChangeSenceEffectsPlugin c = assembly.CreateInstance(t.FullName) as IChangeSenceEffectsPlugin;
                                            if (c != null)
                                                instances.Add(c);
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
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    return instances;
                }
            }
        }

        /// <summary>
        /// Compares only the simple interface name, so a same-named interface from another
        /// namespace also passes. The as cast in the caller then yields null, and the type is not
        /// added.
        /// </summary>
        private static bool IsAvailableChangeSenceEffects(Type plugIn)
        {
            Type[] types = plugIn.GetInterfaces();
            foreach (Type t in types)
            {
                if (t.Name == "IChangeSenceEffectsPlugin")
                {
                    return true;
                }
            }
            return false;
        }

        public static IChangeSenceEffectsPlugin GetIChangeSenceEffectsPlugin(GlobalPublic.EChangeSenceEffect eChangeSenceEffect)
        {
            if (eChangeSenceEffect == null)
                return changeSenceDefault;
            // Returns the first entry whose Text equals the selection's, or null when none
            // matches. The default sits first, so a plugin that shares its Text is never chosen.
            // Two loaded plugins both with Text "Fade" resolve to the one loaded earlier.
            return Instances.FirstOrDefault(s => s.Text == eChangeSenceEffect.Text);
        }

        private class DefaultChangeSenceEffectsPlugin : IChangeSenceEffectsPlugin
        {
            #region IChangeSenceEffectsPlugin 成员

            public string Text
            {
                get { return "无转场特效"; }
            }

            List<GlobalPublic.EMaterial> IChangeSenceEffectsPlugin.ChangeSenceEffectsMaterials(GlobalPublic.ESence eSence)
            {
                return null;
            }

            #endregion

            #region IPlugin 成员

            public int ZIndex
            {
                get { return 0; }
            }

            /// <summary>
            /// The icon is read from an embedded resource when the default object is constructed,
            /// at the same time as the class's static fields.
            /// </summary>
            private System.Drawing.Image icon = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleCreator.Image.none.png"));
            public System.Drawing.Image Icon => icon;
            #endregion
        }
    }
}
