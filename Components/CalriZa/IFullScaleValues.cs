/*
 * Full-scale values keyed by scale type, also looked up singly by type or by name.
 */
using System.Collections.Generic;

namespace CalriZa
{
    public interface IFullScaleValues
    {
        IDictionary<ScaleType, double> Values { get; }

        double Value(ScaleType type);

        double Value(string scaleType);
    }
}
