// Stand-in for the maker's libraries: namespaces that src/ names only in using directives.
// An empty namespace is not carried in an assembly, so this file is compiled into aldenor.DGM itself.
namespace aldenor.ERR
{
}

namespace aldenor.GEO_XLS
{
}

namespace aldenor.GEO.XLS
{
}
