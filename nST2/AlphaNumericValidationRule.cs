/*
 * Checks bound input by length only: a value fails when it converts to null or an empty string, or
 * when it has more characters than twice the static Length, which all instances of the rule share.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using nST2.Resources;

namespace nST2
{
    public class AlphaNumericValidationRule : ValidationRule
    {
        public static int Length {get;set;}
        
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var str = Convert.ToString(value);
            if (string.IsNullOrEmpty(str))
            {
                return new ValidationResult(false, ResourceStrings.ValidationValueError);
            }

            var isValidValue = true;
            // With Length 4, up to 8 characters pass; while Length is 0, every non-empty value
            // fails.
            if (str.Length > Length * 2)
            {
                isValidValue = false;
            }

            if (!isValidValue)
            {
                return new ValidationResult(false, ResourceStrings.ValidationCharacterLengthError);
            }

            return new ValidationResult(true, null);
        }
    }
}
