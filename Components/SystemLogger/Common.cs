// Declared so that the using of this namespace in DeviceDataModel resolves; it holds no types.
namespace SystemLogger.Common
{
}
