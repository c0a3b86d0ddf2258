namespace ModuleInterface
{
    /// <summary>
    /// Marks a plug-in that turns the project into a video; AVIGenerateCreator finds it by this name.
    /// </summary>
    public interface IAVIGeneratePlugin
    {
    }
}
