// Stand-in for MvvmCross 6 and MvvmCross.Plugin.Visibility (not served here): value converters
// and the visibility converters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using MvvmCross.UI;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public static class MvxBindingConstant
    {
        public static readonly object UnsetValue = new object();
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => MvxBindingConstant.UnsetValue;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => MvxBindingConstant.UnsetValue;
    }

    /// <summary>A value that does not cast to the typed overload, or a missing override, gives UnsetValue.</summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return Convert((TFrom)value, targetType, parameter, culture);
            }
            catch (Exception)
            {
                return MvxBindingConstant.UnsetValue;
            }
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return ConvertBack((TTo)value, targetType, parameter, culture);
            }
            catch (Exception)
            {
                return MvxBindingConstant.UnsetValue;
            }
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }

}

namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }
}

namespace MvvmCross.Plugin.Visibility
{
    using MvvmCross.Converters;

    /// <summary>
    /// Visible for true, non-null, non-empty and non-zero values (a "true" parameter inverts);
    /// the platform maps MvxVisibility to its own view states.
    /// </summary>
    public class MvxVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = value switch
            {
                null => false,
                bool flag => flag,
                string text => text.Length > 0,
                int number => number != 0,
                long number => number != 0,
                double number => number != 0,
                _ => true
            };
            if (IsInverted ^ (parameter != null && string.Equals(parameter.ToString(), "true", StringComparison.OrdinalIgnoreCase)))
            {
                visible = !visible;
            }
            return visible ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }

        protected virtual bool IsInverted => false;
    }

    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        protected override bool IsInverted => true;
    }
}
