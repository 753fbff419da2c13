/*
 * Describes one register parameter: name, address, type descriptor, units, conversion, reference,
 * scaling and decimal places, plus an optional table of descriptions for coded values. The
 * constructors chain from shortest to longest, and each sets only its own extra fields. The value
 * table is filled afterwards through AddValueDescriptionEntry and read back by id.
 */
using System;
using System.Collections.Generic;

namespace DeviceDataModel
{
    public class ParameterMetaData
    {
        public string Name { get; private set; }
        public UInt16 Address { get; private set; }
        public DataDescriptorType TypeDescriptor { get; private set; }
        public string Units { get; private set; }
        public ConversionType Conversion { get; private set; }
        public string Reference { get; private set; }
        public float ScaleFactor { get; private set; }
        public UInt16 DecimalPlaces { get; set; }

        private Dictionary<UInt16, string> _valueDescriptionMap = new Dictionary<UInt16, string>();

        public ParameterMetaData(string name, UInt16 address, DataDescriptorType typeDescriptor)
        {
            Name = name;
            Address = address;
            TypeDescriptor = typeDescriptor;
        }

        public ParameterMetaData(string name, UInt16 address, DataDescriptorType typeDescriptor, string units)
            : this(name, address, typeDescriptor)
        {
            Units = units;
        }

        /// <summary>
        /// ScaleFactor is 1.0 only through this overload or the overloads that chain to it. The
        /// three-argument, four-argument and conversion overloads leave it at 0.
        /// </summary>
        public ParameterMetaData(string name, UInt16 address, DataDescriptorType typeDescriptor, string units, float scaleFactor = 1.0f)
            : this(name, address, typeDescriptor, units)
        {
            ScaleFactor = scaleFactor;
        }

        public ParameterMetaData(string name, UInt16 address, DataDescriptorType typeDescriptor, string units, UInt16 decimalPlaces, float scaleFactor = 1.0f)
            : this(name, address, typeDescriptor, units, scaleFactor)
        {
            DecimalPlaces = decimalPlaces;
        }

        public ParameterMetaData(string name, UInt16 address, DataDescriptorType typeDescriptor, string units, ConversionType conversion, string reference)
            : this(name, address, typeDescriptor, units)
        {
            Conversion = conversion;
            Reference = reference;
        }

        /// <summary>
        /// Sets scale and decimals through the decimal chain, then conversion and reference, so
        /// every field gets a value.
        /// </summary>
        public ParameterMetaData(string name, UInt16 address, DataDescriptorType typeDescriptor, string units, ConversionType conversion, string reference, UInt16 decimalPlaces, float scaleFactor = 1.0f)
            : this(name, address, typeDescriptor, units, decimalPlaces, scaleFactor)
        {
            Conversion = conversion;
            Reference = reference;
        }

        public void AddValueDescriptionEntry(UInt16 id, string description)
        {
            // Dictionary.Add throws ArgumentException if the id is already present.
            _valueDescriptionMap.Add(id, description);
        }

        public string GetDescription(UInt16 id)
        {
            // An id with no entry gives an empty string, not null.
            string description = string.Empty;
            if (_valueDescriptionMap.ContainsKey(id))
            {
                description = _valueDescriptionMap[id];
            }
            return description;
        }

        public IEnumerable<KeyValuePair<UInt16, string>> GetValuesDescriptions()
        {
            // Hands out the internal dictionary itself, not a copy.
            return _valueDescriptionMap;
        }
    }
}
