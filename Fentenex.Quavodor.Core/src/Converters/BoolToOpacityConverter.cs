/*
 * Turns a nullable bool into an opacity of 1 or 0 for MvvmCross bindings, with true giving 1 and
 * false giving 0; passing any converter parameter swaps the two.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Fentenex.Quavodor.Core.Converters
{
    public class BoolToOpacityConverter : MvxValueConverter<bool?, double>
    {
        protected override double Convert(bool? value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result;
            if (value is bool? && value == true)
            {
                // Only whether the parameter is null matters, so even a parameter of false inverts
                // the result and true gives 0.
                return parameter == null ? 1d : 0d;
            }

            if (value is bool? && value == false)
            {
                return parameter == null ? 0d : 1d;
            }

            // Null gives 0 even when inverted.
            if (value != null && bool.TryParse(value.ToString(), out result))
            {
                if (result)
                    return parameter == null ? 1d : 0d;

                return parameter == null ? 0d : 1d;
            }

            return 0d;
        }
    }
}
