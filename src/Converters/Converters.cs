/*
 * Value converters for data bindings that turn unit codes, link numbers, group item counts and
 * booleans into display text or a Visibility. The classes are independent and keep no state, and
 * every ConvertBack returns null, so they serve one-way bindings only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TDXGui.Converters
{
	public class UnitTitleConverter : IValueConverter
	{

		/// <summary>
		/// Maps the unit code string "1", "2" or "3" to a title. Any other string, such as "4",
		/// gives "Undefinded unit (4)". A non-string value gives empty parentheses, because the
		/// as-cast yields null.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string v = value as string;
			if (v == "1")
				return ("Main unit");
			else if (v == "2")
				return ("Unit 1");
			else if (v == "3")
				return ("Unit 2");
			
			return ("Undefinded unit (" + v + ")");
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
	public class LinkTitleConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string v = value as string;
			return ("Link " + v);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
	public class IPItemCountConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			CollectionViewGroup group = (CollectionViewGroup)value;
			// One item of each group is left out of the shown count, so a group with 5 items
			// displays "(4 Items)". The value must be a CollectionViewGroup, or the cast throws.
			int count = group.ItemCount - 1;
			return "(" + count.ToString() +  " Items)";
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}

	public class PortEditVisiblityConverter : IValueConverter
	{
		/// <summary>
		/// Only the converter parameter is read, never the bound value, so each binding has a fixed
		/// visibility: "Multicast" collapses and anything else shows.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string v = parameter as string;
			if (v == "Multicast")
				return Visibility.Collapsed;
			else
				return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}

	public class VisibilityStateConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value is unboxed as bool, so it must be a non-null boolean.
			return ((bool)value ? Visibility.Visible : Visibility.Collapsed);
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
