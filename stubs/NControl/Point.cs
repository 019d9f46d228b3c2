// Stand-in for NGraphics' Point, which no package registry here serves (NControl brings it): the
// screens name it only as the element type of the points a tap reports.
namespace NGraphics
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
