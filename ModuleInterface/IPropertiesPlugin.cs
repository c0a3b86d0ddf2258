/*
 * Properties contract with one method that takes an arbitrary object as its argument.
 */
namespace ModuleInterface
{
    public interface IPropertiesPlugin
    {
        void GetProperties(object obj);
    }
}
