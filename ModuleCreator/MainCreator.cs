/*
 * Holds the IMainPlugin handed to Init and returns it from Instance; nothing here scans for
 * plug-ins, so Instance is null until Init runs and then returns whatever was last passed.
 */
using System;
using ModuleInterface;
using ObjectPersistenceLib;
using GlobalPublic;
using System.Windows.Forms;

namespace ModuleCreator
{
	public class MainCreator
	{
        private static readonly object syncRoot = new Object();
        
		private static IMainPlugin instance = null; 
		public static IMainPlugin Instance 
		{
			get{ return instance;}
		} 
        
        
        /// <summary>
        /// Returns true when any interface of the type, compared by simple name only, is named
        /// IMain.
        /// </summary>
        private static bool IsAvailableMain(Type plugIn)
        {
            Type[] typeInterfaces = plugIn.GetInterfaces();
            foreach (Type typePlugIn in typeInterfaces)
            {
                if (typePlugIn.Name == "IMain")
                {
                    return true;
                }
            }
            return false;
        }
        
        
        /// <summary>
        /// Overwrites any earlier value without taking the lock, and accepts null.
        /// </summary>
        public static void Init(IMainPlugin iMainPlugin)
        {
        	instance = iMainPlugin;
        }
        
        
        
        /// <summary>
        /// Stub whose every action shows the same fixed message box naming IMainPlugin and does
        /// nothing else.
        /// </summary>
        private class DefaultMain:IMainPlugin
		{


            public void CreateProject()
            {
                MessageBox.Show("无法找到IMainPlugin插件");
            }

            public void OpenProject()
            {
                MessageBox.Show("无法找到IMainPlugin插件");
            }

            public void SaveProject()
            {
                MessageBox.Show("无法找到IMainPlugin插件");
            }

            public void SaveAsProject()
            {
                MessageBox.Show("无法找到IMainPlugin插件");
            }

            public void Exit()
            {
                MessageBox.Show("无法找到IMainPlugin插件");
            }
		}
		
	}
}
