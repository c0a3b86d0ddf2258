/*
 * Discovers IOpenSenceType implementations by loading each file in the configured plug-in folder
 * and reading a static Instance property from types that implement an interface of that name, then
 * combines them for opening files. Filter, FilterName, FilterExtension and OpenSence all read
 * Instances, the cached list built once under the lock and padded with a stub when empty. Each of
 * them folds the list's entries in list order.
 */
using System;
using ModuleInterface;
using System.Linq;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Collections.Generic;
using Common;

namespace ModuleCreator
{
	public class OpenSenceTypeCreator
	{
        private static readonly object syncRoot = new Object();
        
		private static IOpenSenceType instance = null; 
		private static List<IOpenSenceType> instances = null;
		public static IOpenSenceType Instance 
		{
			get
			{
				if(instance == null)
				{
					lock(syncRoot)
					{
						if(instance == null)
						{
						    List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
						    foreach( string file in files )
						    {
						    	try
						    	{
							        System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
							        System.Type[] types = assembly.GetTypes();
							        foreach (System.Type plugInClassType in types)
							        {
							            if(IsAvailableOpenSenceType(plugInClassType))
							            {
							            	// Only a static Instance property works with the null
							            	// target; a missing or per-instance property throws,
							            	// and the catch skips the rest of the file.
							            	IOpenSenceType o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IOpenSenceType;
							                if ( o != null )
							                {
							                    // Returned from inside the lock without storing it
							                    // in instance, so this scan repeats on every read
							                    // while a plug-in exists.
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
					instance = new DefaultOpenSenceType();
				}

				return instance;
			}
		} 
        
        public static List<IOpenSenceType> Instances
        {
        	get
            {
                if (instances == null)
                {
                    lock (syncRoot)
                    {
                        if (instances == null)
                        {
                            // Published before the scan fills it; if reading the config or listing
                            // files then throws, the list stays empty and later calls get just the
                            // stub.
                            instances = new List<IOpenSenceType>();
                            List<string> files = Tools.GetFolderAllFiles(ObjectPersistence<MMtoolsConfig>.LoadFromXML().PluginPath);
                            foreach (string file in files)
                            {
                                try
                                {
                                	System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(file);
                                	System.Type[] types = assembly.GetTypes();
                                	foreach (System.Type plugInClassType in types)
                                	{
                                	    if (IsAvailableOpenSenceType(plugInClassType))
                                	    {
                                	    	IOpenSenceType o = plugInClassType.GetProperty("Instance").GetValue(null, null) as IOpenSenceType;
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

                // Keeps the list non-empty. Aggregate without a seed throws on an empty sequence,
                // and the properties below depend on this.
                // Under the lock, so a reader waits for a list still being filled.
                lock (syncRoot)
                {
                    if (instances.Count == 0)
                    {
                        instances.Add(new  DefaultOpenSenceType());
                    }
                }

                return instances;
            }

        }
        
      
        
        private static bool IsAvailableOpenSenceType(Type plugIn)
        {
            Type[] typeInterfaces = plugIn.GetInterfaces();
            foreach (Type typePlugIn in typeInterfaces)
            {

                if (typePlugIn.Name == "IOpenSenceType")
                {
                    return true;
                }
            }
            return false;
        }
        
		public static string Filter
        {
            // Joins each entry's Filter with no separator: entries "x" and "y" give "xy"; with
            // only the stub it is the empty string.
            get { return Instances.Select(o => o.Filter).Aggregate((o1, o2) => o1 + o2); }
        }
		
		public static string FilterName
        {
            get { return Instances.Select(o => o.FilterName).Aggregate((o1, o2) => o1 + o2); }
        }
        
        /// <summary>
        /// Each extension gets a leading semicolon before joining: "a" and "b" give ";a;b", and the
        /// stub alone gives ";".
        /// </summary>
        public static string FilterExtension
        {
            get { return Instances.Select(o => ";"+o.FilterExtension).Aggregate((o1, o2) => o1 + o2); }
        }

        /// <summary>
        /// Select is evaluated as Aggregate walks the whole list, so every plug-in's OpenSence runs
        /// even after one returns true; the result is true if any did, e.g. false, true, false
        /// gives true.
        /// </summary>
        public static bool OpenSence(string sencePath)
        {
            return Instances.Select(o => o.OpenSence(sencePath)).Aggregate((o1, o2) => o1 ? true : o2);
        }
        
        
        
        /// <summary>
        /// Fallback entry with empty filter strings and a failed open, so it adds nothing to the
        /// joined filters except the semicolon in FilterExtension.
        /// </summary>
        private class DefaultOpenSenceType:IOpenSenceType
		{
            public string Filter 
            { 
                get { return ""; }
            }

            public string FilterName 
            { 
                get { return ""; }
            }

            public string FilterExtension 
            { 
                get { return ""; }
            }

            public bool OpenSence(string sencePath) 
            {
                return false;
            }
		}
		
		
	}
}
