/*
 * Read-only system settings lookup by string key or SystemSetting enum, with membership checks.
 */
namespace nST2
{
    public interface ISystemConfigProvider
    {
        bool ContainsKey(string key);
        bool ContainsValue(string value);
        string this[SystemConfigProvider.SystemSetting keyEnum]
        {
            get;
        }
        string this[string key]
        {
            get;
        }
        void ReInitialise();
    }
}
