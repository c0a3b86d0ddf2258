using System.Linq;
using ModuleCreator;
using Xunit;

namespace Tests
{
    public class ModuleCreatorTests
    {
        public ModuleCreatorTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void APartInPluginIsFoundByInterfaceNameElseTheDefault()
        {
            // Found through its static Instance.
            Assert.Equal(typeof(TestModule).FullName, AVIGenerateCreator.Instance.GetType().FullName);
            Assert.Contains(NoticeCreator.Instances, n => n.GetType().FullName == typeof(TestModule).FullName);
            // Found through its constructor.
            Assert.Equal("MMInfoDisplayerModule.InfoDisplayImplementor", InfoDisplayCreator.Instance.GetType().FullName);
            // No part declares IUploadPlugin.
            Assert.Equal("DefaultUploadPlugin", UploadCreator.Instance.GetType().Name);
            // The built-in transition, with its embedded icon.
            var none = ChangeSenceEffectsCreator.Instances.Single();
            Assert.Equal("无转场特效", none.Text);
            Assert.NotNull(none.Icon);
        }
    }
}
