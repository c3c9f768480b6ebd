/*
 * Maps a Dock value to an angle in degrees, rising in steps of 90 from Top: Top 0, Right 90,
 * Bottom 180, Left 270. A value that is not a Dock, or a target type that cannot hold a double,
 * throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class DirectionToAngleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Passes for double, or for a type a double can be assigned to, such as object.
            if (!targetType.IsAssignableFrom(typeof(double)))
                throw new ArgumentException($"{nameof(DirectionToAngleConverter)} targetType NOT 'double', but {targetType}!");

            Dock direction;

            if (value is Dock dock)
                direction = dock;
            else
                throw new ArgumentException($"{nameof(DirectionToAngleConverter)} got NOT a 'Dock', but {value}!");

            return GetAngle(direction);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A value outside the four named members, for example an integer 7 cast to Dock, returns
        /// 0, the same as Top.
        /// </summary>
        private static double GetAngle(Dock direction)
        {
            switch (direction)
            {
                case Dock.Top:
                    return 0;
                case Dock.Right:
                    return 90;
                case Dock.Bottom:
                    return 180;
                case Dock.Left:
                    return 270;
                default:
                    return 0;
            }
        }
    }
}
