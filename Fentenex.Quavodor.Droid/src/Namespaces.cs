// Namespaces that using lines name and whose contents live elsewhere.
namespace Fentenex.Quavodor.Droid.Fragments.Popups { }
namespace Fentenex.Quavodor.Core.Helpers { }
