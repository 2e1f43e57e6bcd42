/*
 * Maps an integer delivery status to a background color for bindings: 1 gives light blue, 2 gives
 * light green and any other value gives white. Converting back throws.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace NORLALIO.Core.Converters;

public class DeliveredColorChangedConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The bound value must be a boxed int, because unboxing null or any other type throws.
        int delStatus = (int)value!;
        return delStatus switch
        {
            1 => Colors.LightBlue,
            2 => Colors.LightGreen,
            _ => Colors.White
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
