// Namespaces that files import but that hold no type of their own.
namespace TorbeRo.Base.Localization { }
namespace TorbeRo.Base.Helpers { }
namespace TorbeRo.Base.Components { }
