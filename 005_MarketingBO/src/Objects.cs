// MarketingBO.Objects: named by the launcher's using lines; no class of the program lives in it,
// and a namespace exists in an assembly only through a type, hence this internal marker.
namespace MarketingBO.Objects { internal static class NamespaceMarker { } }
