// Stand-in for plug-ins whose namespaces the game's code only opens with `using` (see README): an internal marker type
// in each makes the namespace exist.
namespace Level { internal static class NamespaceMarker { } }
namespace GameData { internal static class NamespaceMarker { } }
namespace Game.Config { internal static class NamespaceMarker { } }
namespace Assets.Scripts.Game { internal static class NamespaceMarker { } }
namespace Assets.Scripts.Game.UI { internal static class NamespaceMarker { } }
namespace ArabicSupport { internal static class NamespaceMarker { } }
namespace SimpleJSON { internal static class NamespaceMarker { } }
namespace JsonFx.Json { internal static class NamespaceMarker { } }
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
