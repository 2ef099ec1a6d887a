// Stand-in for ComponentAce zlib: part 007 names the namespace in using lines and calls nothing from it.
namespace ComponentAce.Compression.Libs.zlib
{
}
