/*
 * Binding converter that returns the negation of a boolean; only the Convert direction is defined
 * here.
 */
namespace Fentenex.Quavodor.Core
{
  using System;
  using System.Globalization;
  using MvvmCross.Converters;

  public class InverseBoolValueConverter : MvxValueConverter<bool, bool>
  {
    protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture) =>
        !value;
  }
}
