namespace ModuleInterface
{
    /// <summary>
    /// Marks an animation editor plug-in; AnimateEditorCreator finds it by this name.
    /// </summary>
    public interface IAnimateEditorPlugin
    {
    }
}
