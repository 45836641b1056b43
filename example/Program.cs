/*
 * Reads a latitude and longitude in degrees from the command line, converts them to Greek grid
 * easting and northing, then converts that pair back, so both results can be compared.
 */
using System;
using System.Globalization;
using SpatialReference;

namespace SpatialReference.Example
{
    public class Program
    {
        //usage: latitude longitude, in degrees
        public static void Main(string[] args)
        {
            // InvariantCulture makes a period the decimal separator on any machine locale.
            double lat = double.Parse(args[0], CultureInfo.InvariantCulture);
            double lon = double.Parse(args[1], CultureInfo.InvariantCulture);

            double[] greek = GreekGrid.WorldToGreek(new double[] { lat, lon });
            Console.WriteLine("easting {0:F3} northing {1:F3}", greek[0], greek[1]);

            double[] world = GreekGrid.GreekToWorld(greek);
            Console.WriteLine("latitude {0:F7} longitude {1:F7}", world[0], world[1]);
        }
    }
}
