/*
 * Formats a UnitInformation as text rounded to two decimals, either in the unit passed as the
 * converter parameter or through the object's own rounded formatting.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using selbevia.hub.Lib;

namespace selbevia.hub_hub.Lib.Converters
{
    /// <summary>
    /// UnitInfoToStringConverter
    /// </summary>
    public class UnitInformationToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UnitInformation info = (UnitInformation)value;
            // A null parameter means Unset; a non-null parameter must be a UnitInformation.Unit or
            // the cast throws.
            UnitInformation.Unit unit = parameter == null ? UnitInformation.Unit.Unset : (UnitInformation.Unit)parameter;
            if (info != null)
            {
                if (unit != UnitInformation.Unit.Unset)
                {
                    // For example, a value of 1.23456 in the chosen unit gives "1.23" followed by
                    // a space and the unit name.
                    return $"{ Math.Round(info.GetValue(unit), 2)} {unit}";
                }
                else
                {
                    return info.ToStringRound(2);
                }
            }
            // A null value is shown as zero bytes rather than as empty text.
            return "0 byte";
        }
        /// <summary>
        /// ConvertBack
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
