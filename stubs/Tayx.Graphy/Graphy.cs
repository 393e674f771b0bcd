// Stand-in for the Graphy library: the scripts only import its namespace, which holds an empty
// marker.
namespace Tayx.Graphy
{
    internal static class Imported
    {
    }
}
