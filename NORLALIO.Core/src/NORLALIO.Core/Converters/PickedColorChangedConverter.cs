/*
 * Maps a boolean pick status to a background color for bindings: true gives light green and false
 * gives white. Converting back is not supported.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace NORLALIO.Core.Converters;

public class PickedColorChangedConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing needs a real bool, so a null or non-bool value throws.
        bool pickStatus = (bool)value!;
        return pickStatus switch
        {
            true => Colors.LightGreen,
            _ => Colors.White
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
