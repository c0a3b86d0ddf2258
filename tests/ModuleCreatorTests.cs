using System.Linq;
using ModuleCreator;
using Xunit;

namespace Tests
{
    /// <summary>
    /// In the program's collection, so that the parts it finds are made on the program's UI
    /// thread.
    /// </summary>
    [Collection("Program")]
    public class ModuleCreatorTests
    {
        [Fact]
        public void APartInPluginIsFoundByInterfaceNameElseTheDefault()
        {
            // Found through its static Instance.
            Assert.Same(TestModule.Instance, AVIGenerateCreator.Instance);
            Assert.Contains(TestModule.Instance, NoticeCreator.Instances);
            // Found through its constructor.
            Assert.IsType<MMInfoDisplayerModule.InfoDisplayImplementor>(InfoDisplayCreator.Instance);
            // No part declares IUploadPlugin.
            Assert.Equal("DefaultUploadPlugin", UploadCreator.Instance.GetType().Name);
            // The built-in transition, with its embedded icon.
            var none = ChangeSenceEffectsCreator.Instances.Single();
            Assert.Equal("无转场特效", none.Text);
            Assert.NotNull(none.Icon);
        }
    }
}
