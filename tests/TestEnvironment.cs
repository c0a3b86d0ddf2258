using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using GlobalPublic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One folder per test run for the program's settings: the workspace, the Plugin folder (the
    /// tests' own module and the built module parts) and the other folders MMtoolsConfig names.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "mmtools-tests");
        public static string PluginPath { get { return Path.Combine(Root, "Plugin"); } }
        private static bool ready;

        [DllImport("libc")]
        private static extern int symlink(string target, string link);

        public static void Init()
        {
            if (!ready)
            {
                ready = true;
                if (Directory.Exists(Root))
                {
                    Directory.Delete(Root, true);
                }
                Directory.CreateDirectory(PluginPath);
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                File.Delete(Path.Combine(bin, "BelveVo.UsefulColorSave.xml"));
                File.Delete(Path.Combine(bin, "MMMaterialV2Module.MaterialLoader.xml"));
                // Links, not copies: a module loaded from Plugin/ is then the very assembly the tests use.
                foreach (var module in new[] { "Tests.dll", "MMInfoDisplayerModule.dll", "BelveVo.exe", "MMMaterialV2Module.exe", "TalviZo.exe",
                    "MMCanvasV2Module.dll", "MMHistoryRecordsModule.dll", "MMPropertiesModule.dll", "MMSimulatorModule.exe" })
                {
                    symlink(Path.Combine(bin, module), Path.Combine(PluginPath, module));
                }
                new MMtoolsConfig
                {
                    PluginPath = PluginPath,
                    PluginChangeSenceEffectPath = Folder("ChangeSenceEffect"),
                    PluginSpecialEffectPath = Folder("SpecialEffect"),
                    TempPath = Folder("Temp"),
                    TempProjectPath = Folder("TempProject"),
                    ResourcesPath = Folder("Resources"),
                    MaterialsPath = Folder("Materials"),
                    CMEPUBPath = Folder("CMEPUB"),
                }.SaveAsXML();
            }
            Global.Project = new EProject();
        }

        public static string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
        }

        /// <summary>
        /// A picture file of the given size and colour, outside the workspace.
        /// </summary>
        public static string Picture(string name, int width, int height, Color color)
        {
            string path = Path.Combine(Folder("Pictures"), name);
            using (var bitmap = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }
    }
}
