// Stand-in for engine namespaces that the scripts import and do not use: each holds only an
// empty marker, since a namespace needs a type to be imported.
namespace UnityEngine.ResourceManagement.AsyncOperations { internal static class Imported { } }
namespace UnityEngine.Playables { internal static class Imported { } }
namespace UnityEngine.Video { internal static class Imported { } }
