// Namespaces that using lines name and whose contents live elsewhere.
namespace BelroNex.Plugin.Database.Interface { }
namespace Fentenex.Quavodor.Core.Enums { }
namespace Fentenex.Quavodor.Core.Extensions { }
namespace Fentenex.Quavodor.Core.Model.Manager { }
namespace Fentenex.Quavodor.Core.Factories.Database { }
// DistinctBy comes from System.Linq.Enumerable.
namespace Fentenex.Quavodor.Core.Utils.Common { }
