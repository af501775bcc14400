/*
 * Formats an optional date with the short date pattern for binding, and gives an empty string when
 * no date is present.
 */
namespace Fentenex.Quavodor.Core
{
  using System;
  using System.Globalization;
  using MvvmCross.Converters;

  public class NullableDateTimeToStringValueConverter : MvxValueConverter<DateTime?, string>
  {
    protected override string Convert(DateTime? value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!value.HasValue)
      {
        return string.Empty;
      }

      return value.Value.ToString("d");
    }
  }
}
