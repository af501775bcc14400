/*
 * Turns a slide count into translated text: a no-slides phrase for zero or less, otherwise the
 * count plus a singular or plural word.
 */
namespace Fentenex.Quavodor.Core
{
  using System;
  using System.Globalization;
  using MvvmCross;
  using MvvmCross.Converters;
  using Services.Interfaces;

  public class LongToSlidesNumberConverter : MvxValueConverter<long, string>
  {
    private static II18nService _i18n;

    protected override string Convert(long value, Type targetType, object parameter, CultureInfo culture)
    {
      // Resolved on first use and cached in a static field shared by every instance.
      _i18n = _i18n ?? Mvx.IoCProvider.Resolve<II18nService>();

      if (value <= 0)
      {
        return _i18n.Translate("Decks-No-Slides");
      }
      else if (value == 1)
      {
        return $"{value} {_i18n.Translate("Decks-One-Slide")}";
      }

      return $"{value} {_i18n.Translate("Decks-Slides")}";
    }
  }
}
