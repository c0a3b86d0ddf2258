/*
 * Holds application-wide state: the current project, the user and login fields, a service address,
 * and the ProjectChanged event that model setters trigger through OnProjectChanged.
 */
using CustomEntity;
using Common;
using System;

namespace GlobalPublic
{
    public static class Global
    {
        //项目改变事件      
        public static event EventHandler ProjectChanged;
        internal static void OnProjectChanged()
        {
            if(ProjectChanged!=null)
            {
                // The sender is the current Project and the event args are null, so handlers must
                // not dereference them.
                ProjectChanged(Project, null);
            }
        }

        public static EProject Project { get; set; }
        public static string UserInfo { get; set; }

        private static string tarservice = "www.animation-host.example/e/apidm";
        public static string Tarservice { get => tarservice; set => tarservice = value; }

        private static bool islogin = false;
        public static bool Islogin { get => islogin; set => islogin = value; }

    }
}
