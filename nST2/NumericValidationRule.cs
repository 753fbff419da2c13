/*
 * Accepts a bound value only when its string form is non-empty and parses as a double.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace nST2
{
	public class NumericValidationRule : ValidationRule
	{		
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			var str = Convert.ToString(value);
			if (string.IsNullOrEmpty(str))
			{
				return new ValidationResult(false, "Value cannot be converted to string.");
			}

		    double convertedValue = 0;
            // This overload of TryParse uses the current thread culture rather than cultureInfo,
            // so whether "1,5" passes depends on that culture.
            if (!double.TryParse(str, out convertedValue))
            { 
                return new ValidationResult(false, "Input should be type of Double");
			}
			
			return new ValidationResult(true, null);			
		}
	}
}
