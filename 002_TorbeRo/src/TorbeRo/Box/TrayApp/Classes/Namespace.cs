// Namespace that the About dialog imports and that holds no type of its own.
namespace TorbeRo.Box.TrayApp.Classes { }
