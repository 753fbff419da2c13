/*
 * Holds one status gauge's title, name and limits as strings, along with the names of the
 * parameters behind each GaugeLimitType.
 */
using System.Collections.Generic;

namespace CoreComponents.BoundaryInterfaces
{
    public class StatusGaugeParamLimitValues
    {
        public string Title { get; set; }

        public string Name { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }

        public string LimitValue { get; set; }

        /// <summary>
        /// This property has no initializer, so it stays null until it is assigned.
        /// </summary>
        public Dictionary<GaugeLimitType, string> LimitParamNames { get; set; }
    }
}
