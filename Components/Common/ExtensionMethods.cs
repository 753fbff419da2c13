// Declared so that the usings of this namespace in ConnectionManager resolve; it holds no types.
namespace Common.ExtensionMethods
{
}
