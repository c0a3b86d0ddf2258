/*
 * Declares an empty public class with no members to use or override.
 */
namespace ModuleInterface
{
    public class IProjectConvertPlugin
    {

    }
}
