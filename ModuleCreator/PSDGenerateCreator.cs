/*
 * Resolves IPSDGeneratePlugin implementations from the plug-in folder given by the loaded
 * MMtoolsConfig. Each scan loads every file as an assembly, keeps types whose interfaces include
 * one named IPSDGeneratePlugin, and reads their static Instance property. Instance stops at the
 * first non-null result, while Instances keeps all of them in a cached list. A stub that never
 * raises its event stands in when nothing is found.
 */
using System;
using ModuleInterface;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Collections.Generic;
using Common;

namespace ModuleCreator
{
	public class PSDGenerateCreator
	{
        /// <summary>
        /// Shared by both getters; the stub assignment in Instance happens after this lock is
        /// released.
        /// </summary>
        private static readonly object syncRoot = new Object();
        
		private static IPSDGeneratePlugin instance = null; 
		private static List<IPSDGeneratePlugin> instances = null;
		public static IPSDGeneratePlugin Instance 
		{
			get
			{
				if(instance == null)
				{
					lock(syncRoot)
					{
						if(instance == null)
						{
						    // Loaded outside the try: a config or folder error escapes to the
						    // caller instead of being skipped.
						    List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
						    foreach( string file in files )
						    {
						    	try
						    	{
							        System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
							        System.Type[] types = assembly.GetTypes();
							        foreach (System.Type plugInClassType in types)
							        {
							            if(IsAvailablePSDGenerate(plugInClassType))
							            {
							            	// GetProperty returns null for a type without
							            	// Instance, and the resulting exception, like one for
							            	// a non-static property, is caught below with the rest
							            	// of the file abandoned.
							            	IPSDGeneratePlugin o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IPSDGeneratePlugin;
							                if ( o != null )
							                {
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
				
				// The stub is stored only here, so once it is set no further scan happens; a found
				// plug-in is never stored.
				if(instance == null)
				{
					instance = new DefaultPSDGeneratePlugin();
				}

				return instance;
			}
		} 
        
        public static List<IPSDGeneratePlugin> Instances
        {
        	get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IPSDGeneratePlugin>();
                            List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string file in files)
                            {
                                try
                                {
                                	System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
                                	System.Type[] types = assembly.GetTypes();
                                	foreach (System.Type plugInClassType in types)
                                	{
                                	    if (IsAvailablePSDGenerate(plugInClassType))
                                	    {
                                	    	IPSDGeneratePlugin o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IPSDGeneratePlugin;
                                	        if (o != null)
                                	        {
                                	            // Only non-null results that really implement this
                                	            // interface are kept; list order follows file order,
                                	            // then type order within a file.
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

                // Ensures the list is never empty, so callers always get at least the stub.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new  DefaultPSDGeneratePlugin());
                    }
                }

                // Returns the same list object on each call rather than a copy.
                return instances;
            }

        }
        
      
        
        private static bool IsAvailablePSDGenerate(Type plugIn)
        {
            Type[] typeInterfaces = plugIn.GetInterfaces();
            foreach (Type typePlugIn in typeInterfaces)
            {

                if (typePlugIn.Name == "IPSDGeneratePlugin")
                {
                    return true;
                }
            }
            return false;
        }
        
        
        private class DefaultPSDGeneratePlugin:IPSDGeneratePlugin
		{
			/// <summary>
			/// Declared to satisfy the interface; a field-like event can only be raised inside this
			/// class, which never does, so handlers attached to the stub are never called.
			/// </summary>
			public event Action<EMaterial> MaterialCreated;
		}
		
	}
}
