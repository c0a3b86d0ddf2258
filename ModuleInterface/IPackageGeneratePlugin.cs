namespace ModuleInterface
{
    /// <summary>
    /// Marks a plug-in that packages the project; PackageGenerateCreator finds it by this name.
    /// </summary>
    public interface IPackageGeneratePlugin
    {
    }
}
