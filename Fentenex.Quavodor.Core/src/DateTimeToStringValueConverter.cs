/*
 * Formats a date with the short date pattern "d", which uses the current thread culture, not the
 * culture argument.
 */
namespace Fentenex.Quavodor.Core
{
  using System;
  using System.Globalization;
  using MvvmCross.Converters;

  public class DateTimeToStringValueConverter : MvxValueConverter<DateTime, string>
  {
    protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
    {
        return value.ToString("d");
    }
  }
}
