/*
 * Converts between WPF Visibility and bool for bindings. Visible maps to true, and Hidden and
 * Collapsed map to false. Back, true gives Visible and false gives Collapsed, so Hidden never
 * round-trips.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RectangleF = System.Drawing.RectangleF;
using Rectangle = System.Drawing.Rectangle;
using ElementLevelFilter = Autodesk.Revit.DB.ElementLevelFilter;
using Color = System.Drawing.Color;

namespace RalbeTec
{
    class VisibilityToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType
          , object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a Visibility throws InvalidCastException from the unboxing cast,
            // and null throws NullReferenceException.
            if (((System.Windows.Visibility)value) == Visibility.Visible)
                return true;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType
          , object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value) return Visibility.Visible;
            else return Visibility.Collapsed;
        }
    }


}
