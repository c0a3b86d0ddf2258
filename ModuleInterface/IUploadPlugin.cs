namespace ModuleInterface
{
    /// <summary>
    /// Marks a plug-in that uploads the project; UploadCreator finds it by this name.
    /// </summary>
    public interface IUploadPlugin
    {
    }
}
