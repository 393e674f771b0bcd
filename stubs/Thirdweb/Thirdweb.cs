// Stand-in for the Thirdweb library: the scripts only import its namespace, which holds an empty
// marker.
namespace Thirdweb
{
    internal static class Imported
    {
    }
}
