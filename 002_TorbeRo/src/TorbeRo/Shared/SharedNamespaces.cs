// Namespaces that the Diagnostic dialog imports and that hold no type of their own.
namespace TorbeRo.Shared.Extensions { }
namespace TorbeRo.Shared.Utils { }
