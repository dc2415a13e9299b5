// Stand-in for namespaces the game only names in `using` directives (DebugUtils, UnityEngine.Video, surfing.framework.*).
namespace DebugUtils { internal static class UsingOnly { } }
namespace UnityEngine.Video { internal static class UsingOnly { } }
namespace surfing.framework.input { internal static class UsingOnly { } }
namespace surfing.framework.util { internal static class UsingOnly { } }
