/*
 * Holds the application's folder settings and derived file paths, persisted through its
 * ObjectPersistence base. Each folder property checks its stored value on every read. If the value
 * is empty or the folder does not exist, it falls back to a fixed subfolder of the startup
 * directory, creates that folder when needed and keeps the fallback in the field. The image path
 * properties are built on ResourcesPath or TempPath, so reading one ensures its folder exists,
 * though not the file.
 */
using System;
using ObjectPersistenceLib;
using System.Windows.Forms;
using System.IO;

namespace GlobalPublic
{
    [Serializable]
    public class MMtoolsConfig : ObjectPersistence<MMtoolsConfig>
    {
        /// <summary>
        /// Captured when the object is built; every fallback folder below is a subfolder of this
        /// startup directory.
        /// </summary>
        string appPath = Application.StartupPath;
        string cMEPUBPath = string.Empty;
        public string CMEPUBPath
        {
            get
            {
                // A setter can store any string, and it is only checked here on the next read. A
                // null value also fails this test, because Directory.Exists returns false for
                // null, so it falls back too. Taking the fallback overwrites the field, so a
                // configured folder that was later removed is replaced for good in this instance.
                if (cMEPUBPath == string.Empty || !Directory.Exists(cMEPUBPath))
                {
                    // For example, with a startup directory of D:\Tool and an empty field, this
                    // yields D:\Tool\CMEPUB and creates it if absent. Later reads return that
                    // value directly.
                    cMEPUBPath = appPath + @"\CMEPUB";
                    if (!Directory.Exists(cMEPUBPath))
                    {
                        Directory.CreateDirectory(cMEPUBPath);
                    }
                    return cMEPUBPath;
                }
                return cMEPUBPath;
            }
            set { cMEPUBPath = value; }
        }

        string resourcesPath = string.Empty;
        public string ResourcesPath
        {
            get 
            {
                if (resourcesPath == string.Empty || !Directory.Exists(resourcesPath))
                {
                    resourcesPath = appPath + @"\Resources";
                    if (!Directory.Exists(resourcesPath))
                    {
                        Directory.CreateDirectory(resourcesPath);
                    }
                    return resourcesPath;
                }
                return resourcesPath;
            }
            set { resourcesPath = value; }
        }

        string tempPath = string.Empty;
        public string TempPath
        {
            get { 
                if (tempPath == string.Empty || !Directory.Exists(tempPath))
                {
                    // TempPath is the base for the transformEffectMaterial and sencePalette paths
                    // further down, so reading any of them creates this folder on first use.
                    tempPath = appPath + @"\Temp";
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    return tempPath;
                }
                return tempPath;
            }
            set { tempPath = value; }
        }

        string tempProjectPath = string.Empty;
        public string TempProjectPath
        {
            get
            {
                if (tempProjectPath == string.Empty || !Directory.Exists(tempProjectPath))
                {
                    tempProjectPath = appPath + @"\TempProject";
                    if (!Directory.Exists(tempProjectPath))
                    {
                        Directory.CreateDirectory(tempProjectPath);
                    }
                    return tempProjectPath;
                }
                return tempProjectPath;
            }
            set { tempProjectPath = value; }
        }

        string pluginPath = string.Empty;
        public string PluginPath
        {
            get { 
                if (pluginPath == string.Empty || !Directory.Exists(pluginPath))
                {
                    pluginPath = appPath + @"\Plugin";
                    if (!Directory.Exists(pluginPath))
                    {
                        Directory.CreateDirectory(pluginPath);
                    }
                    return pluginPath;
                }
                return pluginPath;
            }
            set { pluginPath = value; }
        }

        string pluginChangeSenceEffectPath = string.Empty;
        public string PluginChangeSenceEffectPath
        {
            get {
                if (pluginChangeSenceEffectPath == string.Empty || !Directory.Exists(pluginChangeSenceEffectPath))
                {
                    // This is built from appPath rather than PluginPath, so a custom PluginPath
                    // does not move this folder. CreateDirectory also makes the Plugin parent if
                    // it is missing.
                    pluginChangeSenceEffectPath = appPath + @"\Plugin\ChangeSenceEffect";
                    if (!Directory.Exists(pluginChangeSenceEffectPath))
                    {
                        Directory.CreateDirectory(pluginChangeSenceEffectPath);
                    }
                    return pluginChangeSenceEffectPath;
                }
                return pluginChangeSenceEffectPath;
            }
            set { pluginChangeSenceEffectPath = value; }
        }

        string pluginSpecialEffectPath = string.Empty;
        public string PluginSpecialEffectPath
        {
            get
            {
                if (pluginSpecialEffectPath == string.Empty || !Directory.Exists(pluginSpecialEffectPath))
                {
                    // Like PluginChangeSenceEffectPath, this stays under the startup Plugin folder
                    // whatever PluginPath holds.
                    pluginSpecialEffectPath = appPath + @"\Plugin\SpecialEffect";
                    if (!Directory.Exists(pluginSpecialEffectPath))
                    {
                        Directory.CreateDirectory(pluginSpecialEffectPath);
                    }
                    return pluginSpecialEffectPath;
                }
                return pluginSpecialEffectPath;
            }
            set { pluginSpecialEffectPath = value; }
        }

        string materialsPath = string.Empty;
        public string MaterialsPath
        {
            get
            {
                if (materialsPath == string.Empty || !Directory.Exists(materialsPath))
                {
                    materialsPath = appPath + @"\Materials";
                    if (!Directory.Exists(materialsPath))
                    {
                        Directory.CreateDirectory(materialsPath);
                    }
                    return materialsPath;
                }
                return materialsPath;
            }
            set { materialsPath = value; }
        }

        public string SenceBackgroundImagePath
        {
            // Only the folder is ensured here; whether the PNG exists is not checked.
            get { return ResourcesPath + @"\senceBackgroundImage.png"; }
        }

        public string TransformEffectMaterialImagePath
        {
            // The ten transformEffectMaterial paths are fixed names in TempPath: one unnumbered,
            // then 1 through 9. Each read builds the same string and creates no file.
            get { return TempPath + @"\transformEffectMaterial.jpg"; }
        }
        public string TransformEffectMaterialImagePath1
        {
            get { return TempPath + @"\transformEffectMaterial1.jpg"; }
        }

        public string TransformEffectMaterialImagePath2
        {
            get { return TempPath + @"\transformEffectMaterial2.jpg"; }
        }

        public string TransformEffectMaterialImagePath3
        {
            get { return TempPath + @"\transformEffectMaterial3.jpg"; }
        }

        public string TransformEffectMaterialImagePath4
        {
            get { return TempPath + @"\transformEffectMaterial4.jpg"; }
        }

        public string TransformEffectMaterialImagePath5
        {
            get { return TempPath + @"\transformEffectMaterial5.jpg"; }
        }

        public string TransformEffectMaterialImagePath6
        {
            get { return TempPath + @"\transformEffectMaterial6.jpg"; }
        }

        public string TransformEffectMaterialImagePath7
        {
            get { return TempPath + @"\transformEffectMaterial7.jpg"; }
        }
        public string TransformEffectMaterialImagePath8
        {
            get { return TempPath + @"\transformEffectMaterial8.jpg"; }
        }

        public string TransformEffectMaterialImagePath9
        {
            get { return TempPath + @"\transformEffectMaterial9.jpg"; }
        }

        public string SencePaletteImagePath
        {
            // A bitmap path in TempPath, built the same way; the file is not created here.
            get { return TempPath + @"\sencePalette.bmp"; }
        }

        /// <summary>
        /// A new instance starts with this set to true. Nothing in this class changes it except the
        /// setter.
        /// </summary>
        bool isFirstLoad = true;
        public bool IsFirstLoad
        {
            get { return isFirstLoad; }
            set { isFirstLoad = value; }
        }
    }
}
