/*
 * Maps each display view enum value to its text name.
 */
namespace DeviceDataModel
{
    public static class DisplayViewDefinitions
    {
        public static readonly string[] DisplayViewTextRepresentation = { "user_config", "op_history" };
        public enum DisplayViewId { USER_CONFIGURATION, OPERATIONAL_HISTORY, UserConfiguration = USER_CONFIGURATION, OperationalHistory = OPERATIONAL_HISTORY }

        public static string GetDisplayViewTextRepresentation(DisplayViewId id)
        {
            // The enum's integer value indexes the array, so USER_CONFIGURATION (0) gives
            // "user_config", and an alias returns the same text as its base value.
            return DisplayViewTextRepresentation[(int)id];
        }
    }
}
