// Stand-in for the outside ObjectPersistenceLib library, which is not in the repository:
// only the members the parts call. One XML file per type beside the program.
using System;
using System.IO;
using System.Xml.Serialization;

namespace ObjectPersistenceLib
{
    [Serializable]
    public class ObjectPersistence<T> where T : new()
    {
        private static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, typeof(T).FullName + ".xml"); }
        }

        /// <summary>
        /// Reads the type's file on every call; a new default object when there is none.
        /// </summary>
        public static T LoadFromXML()
        {
            if (!File.Exists(FilePath))
            {
                return new T();
            }
            using (var stream = File.OpenRead(FilePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Overwrites the file that LoadFromXML reads.
        /// </summary>
        public void SaveAsXML()
        {
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, this);
            }
        }
    }
}
