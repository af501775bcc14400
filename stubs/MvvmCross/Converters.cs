// Stand-in for MvvmCross 6 and MvvmCross.Plugin.Visibility (not served here): value converters,
// the converter registry that bindings look names up in, and the visibility converters.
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

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
        IMvxValueConverter Find(string name);
        void Fill(Assembly assembly);
    }

    /// <summary>
    /// Converters by name. Fill adds every concrete converter with a public parameterless
    /// constructor in an assembly, named like MvvmCross does: "Mvx" prefix and "ValueConverter" or
    /// "Converter" suffix removed (InverseBoolValueConverter -> InverseBool).
    /// </summary>
    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) => _converters[name] = converter;

        public IMvxValueConverter Find(string name) => _converters.TryGetValue(name, out var converter) ? converter : null;

        public void Fill(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IMvxValueConverter).IsAssignableFrom(type)
                    || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                var name = type.Name.StartsWith("Mvx", StringComparison.Ordinal) ? type.Name.Substring(3) : type.Name;
                name = name.EndsWith("ValueConverter", StringComparison.Ordinal) ? name.Substring(0, name.Length - 14)
                    : name.EndsWith("Converter", StringComparison.Ordinal) ? name.Substring(0, name.Length - 9) : name;
                AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }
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
