/*
 * An immutable pair of X and Y values, set once in the constructor.
 */
namespace Calvelix.Domain.Settings
{
    public class Coordinates
    {
        public Coordinates(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}
