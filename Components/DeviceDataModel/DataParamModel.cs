/*
 * Describes user parameters from a config file and finds them by name. A
 * UserParameterDefinitionModel keeps a list of DataParamModel entries, and each entry carries its
 * address, type, units, scaling and a list of enumerated values. All three lookups scan the list
 * in order, and the first entry whose name matches exactly (case-sensitive) wins.
 */
using System.Collections.Generic;
using System.Linq;

using DeviceDataModel;

namespace DeviceDataModel
{
	/// <summary>
	/// A struct, so the values list holds copies: changing an element you read from the list does
	/// not change the list.
	/// </summary>
	public struct EnumeratedValueInRange
	{
		public ushort value { get; set; }
		public string description { get; set; }
		public string pump_variant { get; set; }
		public bool read_only { get; set; }
		public string restriction { get; set; }
	}

	/// <summary>
	/// One user parameter as the user parameter config file defines it.
	/// </summary>
	public class DataParamModel
	{
		public string name { get; set; }
		public ushort address { get; set; }
		public List<EnumeratedValueInRange> values { get; set; } = new List<EnumeratedValueInRange>();
		public string type { get; set; }
		public string units { get; set; }
		public string conversion { get; set; }
		public string reference { get; set; }
		public ushort decimal_places { get; set; }
		public float scale_factor { get; set; } = 1.0f;
	}

	public class UserParameterDefinitionModel
	{
		/// <summary>
		/// Returns 0 when no parameter has the name, so a miss looks the same as a parameter whose
		/// address is 0.
		/// </summary>
		public ushort GetValue(string name)
		{
			ushort value = 0;
			var values = from DataParamModel param in parameters where param.name == name select param.address;
			if (values.Any())
				value = values.First();
			return value;
		}
		public DataParamModel GetDataParameter(string name)
		{
			var param = from DataParamModel p in parameters where p.name == name select p;
			DataParamModel Param = null;
			if (param.Any())
				Param = param.First();
			return Param;
		}
        public List<EnumeratedValueInRange> GetValueRange(string name)
        {
            // Returns null when the name is absent, but returns an empty list when the parameter
            // exists and defines no values.
            var values = from DataParamModel param in parameters where param.name == name select param.values;
            List<EnumeratedValueInRange> list = null;
            if (values.Any())
                list = values.First();
            return list;
        }
        

        public List<DataParamModel> parameters = new List<DataParamModel>();
    }
}
