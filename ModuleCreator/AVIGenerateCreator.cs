/*
 * Locates IAVIGeneratePlugin implementations by loading each file of the plug-in folder named in
 * the XML config as an assembly and reading a static Instance property from each type that has an
 * interface of that simple name. Instance yields the first match in file and type order, or a
 * stored stub. Instances builds one cached list of every match and pads it with the stub when it
 * is empty. Both getters share one lock.
 */
using System;
using ModuleInterface;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Collections.Generic;
using Common;

namespace ModuleCreator
{
	public class AVIGenerateCreator
	{
        private static readonly object syncRoot = new Object();
        
		/// <summary>
		/// Only the stub fallback is ever stored here; a found plug-in is returned directly, so
		/// while one exists every read repeats the folder scan.
		/// </summary>
		private static IAVIGeneratePlugin instance = null; 
		private static List<IAVIGeneratePlugin> instances = null;
		public static IAVIGeneratePlugin Instance 
		{
			get
			{
				if(instance == null)
				{
					lock(syncRoot)
					{
						if(instance == null)
						{
						    // Sits outside the try, so a failure loading the config or listing the
						    // folder propagates out of the getter.
						    List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
						    foreach( string file in files )
						    {
						    	// Any exception for one file, such as a non-assembly file or a
						    	// type without a static Instance property, is swallowed and the
						    	// rest of that file's types are skipped.
						    	try
						    	{
							        System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
							        System.Type[] types = assembly.GetTypes();
							        foreach (System.Type plugInClassType in types)
							        {
							            if(IsAvailableAVIGenerate(plugInClassType))
							            {
							            	// The as cast drops a type whose same-named interface
							            	// is a different type, since the name test cannot tell
							            	// them apart.
							            	IAVIGeneratePlugin o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IAVIGeneratePlugin;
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
				
				// Reached with instance still null only when no plug-in was found; the stub is
				// stored outside the lock.
				if(instance == null)
				{
					instance = new DefaultAVIGeneratePlugin();
				}

				return instance;
			}
		} 
        
        public static List<IAVIGeneratePlugin> Instances
        {
        	get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            instances = new List<IAVIGeneratePlugin>();
                            List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string file in files)
                            {
                                try
                                {
                                	System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
                                	System.Type[] types = assembly.GetTypes();
                                	foreach (System.Type plugInClassType in types)
                                	{
                                	    if (IsAvailableAVIGenerate(plugInClassType))
                                	    {
                                	    	IAVIGeneratePlugin o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IAVIGeneratePlugin;
                                	        if (o != null)
                                	        {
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
                        instances.Add(new  DefaultAVIGeneratePlugin());
                    }
                }

                return instances;
            }

        }
        
      
        
        /// <summary>
        /// Compares simple names only, so namespaces are ignored; interfaces inherited from base
        /// types count too.
        /// </summary>
        private static bool IsAvailableAVIGenerate(Type plugIn)
        {
            Type[] typeInterfaces = plugIn.GetInterfaces();
            foreach (Type typePlugIn in typeInterfaces)
            {

                if (typePlugIn.Name == "IAVIGeneratePlugin")
                {
                    return true;
                }
            }
            return false;
        }
        
        
        private class DefaultAVIGeneratePlugin:IAVIGeneratePlugin
		{
		}
		
	}
}
