// Stand-ins for Unity packages that the scripts only import (`using UnityEngine.UIElements;`,
// `using Unity.VisualScripting;`): nothing of them is used, so they hold no public type.
namespace UnityEngine.UIElements { internal static class Imported { } }
namespace Unity.VisualScripting { internal static class Imported { } }
