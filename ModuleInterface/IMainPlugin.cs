/*
 * Contract for project-level commands: create, open, save, save as and exit.
 */
namespace ModuleInterface
{
    public interface IMainPlugin
    {
        void CreateProject();
        void OpenProject();
        void SaveProject();
        void SaveAsProject();
        void Exit();
    }
}
