// Stand-in for the DevExpress namespaces the program names only in using lines (DevExpress.Data,
// DevExpress.Data.Linq, DevExpress.Xpo.Helpers, DevExpress.Xpo.DB.Helpers, DevExpress.Xpo.DB.Exceptions).
// A namespace exists in an assembly only through a type, hence one internal marker in each.
namespace DevExpress.Data { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Linq { internal static class NamespaceMarker { } }
namespace DevExpress.Xpo.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.Xpo.DB.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.Xpo.DB.Exceptions { internal static class NamespaceMarker { } }
