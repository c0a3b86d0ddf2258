/*
 * Holds the saved material records, and the ObjectPersistence base supplies the LoadFromXML and
 * SaveAsXML calls that FmMaterial uses to read and write this list.
 */
using ObjectPersistenceLib;
using System;
using System.Collections.Generic;

namespace MMMaterialV2Module
{
    /// <summary>
    /// 素材类加载器
    /// </summary>
    [Serializable]
    public class MaterialLoader:ObjectPersistence<MaterialLoader>
    {
        private List<MaterialSave> materials = new List<MaterialSave>();

        public List<MaterialSave> Materials
        {
            get { return materials; }
            set { materials = value; }
        }
    }
}
