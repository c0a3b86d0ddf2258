/*
 * Loads IAnimateEditorPlugin implementations at run time from assemblies in the configured plug-in
 * folder. Instance scans file by file and hands back the first type that matches by interface name
 * and exposes a static Instance value, or else a stub kept in a field. Instances gathers all
 * matches into one list cached in a static field and never left empty. A shared lock serialises
 * the scans.
 */
using System;
using ModuleInterface;
using ObjectPersistenceLib;
using GlobalPublic;
using Common;
using System.Collections.Generic;

namespace ModuleCreator
{
	public class AnimateEditorCreator
	{
        /// <summary>
        /// One lock for both getters, so an Instance scan and an Instances build in this class
        /// never run at once.
        /// </summary>
        private static readonly object syncRoot = new Object();
        
		private static IAnimateEditorPlugin instance = null; 
		private static List<IAnimateEditorPlugin> instances = null;
		public static IAnimateEditorPlugin Instance 
		{
			get
			{
				if(instance == null)
				{
					lock(syncRoot)
					{
						if(instance == null)
						{
						    // Config and file list are read fresh on each scan; an exception here
						    // is not caught.
						    List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
						    foreach( string file in files )
						    {
						    	try
						    	{
							        System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
							        System.Type[] types = assembly.GetTypes();
							        foreach (System.Type plugInClassType in types)
							        {
							            if(IsAvailableAnimateEditor(plugInClassType))
							            {
							            	IAnimateEditorPlugin o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IAnimateEditorPlugin;
							                if ( o != null )
							                {
							                    // Leaves the lock and the getter at once without
							                    // caching, so the fallback below does not run and
							                    // instance stays null.
							                    return o;
							                }
							            }
							        }
							      }
							      catch(Exception e)
							      {
							      	
							      }
							   }
						}
					}
				}
				
				if(instance == null)
				{
					instance = new DefaultAnimateEditorPlugin();
				}

				return instance;
			}
		} 
        
        public static List<IAnimateEditorPlugin> Instances
        {
        	get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            // Published before filling; should the config read or listing below
                            // throw, this empty list remains and the next read just adds the stub.
                            instances = new List<IAnimateEditorPlugin>();
                            List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string file in files)
                            {
                                try
                                {
                                	System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
                                	System.Type[] types = assembly.GetTypes();
                                	foreach (System.Type plugInClassType in types)
                                	{
                                	    if (IsAvailableAnimateEditor(plugInClassType))
                                	    {
                                	    	IAnimateEditorPlugin o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IAnimateEditorPlugin;
                                	        if (o != null)
                                	        {
                                	            // A file with several matching types adds each one,
                                	            // in the order GetTypes reports them.
                                	            instances.Add(o);
                                	        }
                                	    }
                                	}
                                }catch (Exception e)
                                {

                                }
                            }
                        }
                    }
                }

                // Ensures the list is never empty, so callers can take the first item or aggregate
                // over it without a guard.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new  DefaultAnimateEditorPlugin());
                    }
                }

                // The shared cached list is handed out as is, so additions or removals by a caller
                // affect every later reader.
                return instances;
            }

        }
        
      
        
        private static bool IsAvailableAnimateEditor(Type plugIn)
        {
            Type[] typeInterfaces = plugIn.GetInterfaces();
            foreach (Type typePlugIn in typeInterfaces)
            {

                // Name-only match: a same-named interface from another namespace passes here and
                // is filtered later by the as cast.
                if (typePlugIn.Name == "IAnimateEditorPlugin")
                {
                    return true;
                }
            }
            return false;
        }
        

        
        
        
        
        private class DefaultAnimateEditorPlugin:IAnimateEditorPlugin
		{
          
		}
		

	}
}
