/*
 * Lets any derived converter be written inline in XAML by returning the instance itself.
 */
using System;
using System.Windows.Markup;

namespace nST2.Converters
{
    public class BaseConverter : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
