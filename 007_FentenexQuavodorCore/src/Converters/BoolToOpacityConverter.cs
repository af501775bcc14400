using System;
using MvvmCross.Converters;

namespace Fentenex.Quavodor.Core.Converters
{
    public class BoolToOpacityConverter : MvxValueConverter<bool?, double>
    {
        /// <summary>
        /// Any non-null parameter inverts the mapping, whatever its value, so true gives 0 and
        /// false gives 1.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            bool result;
            if (value is bool? && (bool?) value == true)
            {
                return parameter == null ? 1d : 0d;
            }

            if (value is bool? && (bool?) value == false)
            {
                return parameter == null ? 0d : 1d;
            }

            // Text such as "True" or "false" also parses; null or unparseable input gives 0 even
            // when inverted.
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
