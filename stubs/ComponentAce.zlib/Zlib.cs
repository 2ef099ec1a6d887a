// Stand-in for ComponentAce zlib: part 007 names the namespace in using lines and calls nothing from it.
// A compiled namespace exists only through a type, hence the one internal marker type.
namespace ComponentAce.Compression.Libs.zlib
{
    internal static class NamespaceMarker
    {
    }
}
