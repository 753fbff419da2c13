using System.Collections.Generic;
using System.Linq;

namespace nST2.models
{
    /// <summary>
    /// The selected parameter names in display order; a name's position is its chart series slot.
    /// </summary>
    public class ParameterDisplayNames
    {
        private readonly List<string> _names;

        public ParameterDisplayNames(IEnumerable<string> names)
        {
            _names = names.ToList();
        }

        /// <summary>
        /// The slot of the named parameter, or -1 when it is not selected.
        /// </summary>
        public int GetItemIndex(string name)
        {
            return _names.IndexOf(name);
        }
    }
}
