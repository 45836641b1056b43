/*
 * Converts positions between geographic latitude/longitude on an ellipsoid and Transverse Mercator
 * easting/northing. It also shifts geographic positions between datums with a seven-parameter
 * Helmert transformation through Earth-centred Cartesian coordinates. Each type keeps its pair of
 * values in the shared coordinate array: latitude then longitude in degrees for geographic points,
 * easting then northing for projected ones. Geographic points carry their ellipsoid radii, which
 * the datum shift and the projection read, while TMProjected takes the ellipsoid as arguments or
 * uses fixed radii. GreekGrid chains these steps one way (WGS84 point, datum shift, projection)
 * and the reverse way.
 */
using System;


namespace SpatialReference
{
    public class Coordinate
    {
        /// <summary>
        /// Two-element pair; the parameterless constructor leaves it null, so it must be set before
        /// any conversion reads index 0 or 1.
        /// </summary>
        public double[] coordinate;
		
		public Coordinate(){  }

        public Coordinate(double x, double y)
        {
            coordinate = new double[2] { x, y };
        }
		
		
    }

    public class TMProjected : Coordinate
    {
        /// <summary>
        /// Easting goes in index 0 and northing in index 1, the order the unprojection methods
        /// read.
        /// </summary>
        public TMProjected(double x, double y)
        {
            this.coordinate = new double[2] { x, y };

        }

        //unproject to geographic coordinates on the given spheroid
        public GCoordinate Unproject(double scaleFactor, double falseEasting, double falseNorthing,double meridian, 
        						double equatorialRadius, double polarRadius) {

            // Inverse projection: northing divided by the scaled meridian-arc radius gives a
            // rectifying latitude, the sine series in n lifts it to the footpoint latitude psi,
            // and the easting offset then sets longitude and corrects latitude. Work is in radians
            // and the result is in degrees.
            double a = equatorialRadius;                // equatorial radius
            double b = polarRadius;                     //polar radius
            
            double x = this.coordinate[0];
            double y = this.coordinate[1] - falseNorthing;
            double k0 = scaleFactor;

            double n = ((a - b) / (a + b));
            // Dividing by b squared makes this the second eccentricity squared, unlike the e2
            // field that HelmertTransform computes over a squared.
            double e2 = ((Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2));
            double psid = ((1 + n) / a / (1 + n * n / 4 + n * n * n * n / 64) * y) / k0;
            double psid2 = 1.5 * n * (1 - .5625 * n * n) * Math.Sin(2 * psid);
            double psid4 = ((n * n / 16) * (21 - 27.5 * n * n) * Math.Sin(4 * psid));
            double psid6 = 1.5729166666666667 * n * n * n * Math.Sin(6 * psid);
            double psid8 = 2.142578125 * n * n * n * n * Math.Sin(8 * psid);

            double psi = psid + psid2 + psid4 + psid6 + psid8;

            double lat1 = Math.Sqrt(1 + e2 * Math.Cos(psi) * Math.Cos(psi));
            double lam1 = Math.Sqrt(e2 * Math.Cos(psi) * Math.Cos(psi));

            double m = x - falseEasting;
            // Dividing by k0 and by a squared over b turns the easting offset into an angle on a
            // sphere of that radius.
            double mx = m * b / k0 / Math.Pow(a, 2);

            // The exponential difference over two is sinh(mx); the arctangent gives the longitude
            // difference from the central meridian.
            double lamd = Math.Atan(lat1 / Math.Cos(psi) * ((Math.Exp(mx) - Math.Exp(-mx)) / 2) *
                (1 - lam1 * lam1 * lam1 * lam1 * mx * mx / 6 - e2 * mx * mx * mx * mx / 10));
     
            double lam = meridian * Math.PI / 180 + lamd;
            double psir = Math.Atan(Math.Tan(psi) * Math.Cos(lat1 * lamd) * (1 - lam1 * lam1 / 6 * lamd * lamd * lamd * lamd));

            lam = (lam / Math.PI) * 180;
            psir = (psir / Math.PI) * 180;

            // The result keeps the same radii, so a later datum shift or projection uses this
            // ellipsoid.
            return new GCoordinate(psir, lam, a, b);

        }

        /// <summary>
        /// Same steps as Unproject with the radii fixed at 6378137 and 6356752.31424518, returning
        /// a WGS84 point.
        /// </summary>
        public WGS84 UnprojectToWGS84(double scaleFactor, double falseEasting, double falseNorthing, double meridian)
        {
            double a = 6378137;                // equatorial radius
            double b = 6356752.31424518;     //polar radius
            
            double x = this.coordinate[0];
            double y = this.coordinate[1] - falseNorthing;
            double k0 = scaleFactor;

            double n = ((a - b) / (a + b));
            double e2 = ((Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2));
            double psid = ((1 + n) / a / (1 + n * n / 4 + n * n * n * n / 64) * y) / k0;
            double psid2 = 1.5 * n * (1 - .5625 * n * n) * Math.Sin(2 * psid);
            double psid4 = ((n * n / 16) * (21 - 27.5 * n * n) * Math.Sin(4 * psid));
            double psid6 = 1.5729166666666667 * n * n * n * Math.Sin(6 * psid);
            double psid8 = 2.142578125 * n * n * n * n * Math.Sin(8 * psid);

            double psi = psid + psid2 + psid4 + psid6 + psid8;

            double lat1 = Math.Sqrt(1 + e2 * Math.Cos(psi) * Math.Cos(psi));
            double lam1 = Math.Sqrt(e2 * Math.Cos(psi) * Math.Cos(psi));

            double m = x - falseEasting;
            double mx = m * b / k0 / Math.Pow(a, 2);

            double lamd = Math.Atan(lat1 / Math.Cos(psi) * ((Math.Exp(mx) - Math.Exp(-mx)) / 2) *
                (1 - lam1 * lam1 * lam1 * lam1 * mx * mx / 6 - e2 * mx * mx * mx * mx / 10));
     
            double lam = meridian * Math.PI / 180 + lamd;
            double psir = Math.Atan(Math.Tan(psi) * Math.Cos(lat1 * lamd) * (1 - lam1 * lam1 / 6 * lamd * lamd * lamd * lamd));

            lam = (lam / Math.PI) * 180;
            psir = (psir / Math.PI) * 180;

            return new WGS84(psir, lam);

        }
    }

    //the super class for all other geoid-based coordinate systems
    public class GCoordinate : Coordinate
    {
        /// <summary>
        /// semi-major axis / equatorial radius
        /// </summary>
        public double a;
        /// <summary>
        /// semi-minor axis / polar radius
        /// </summary>
        public double b;
        /// <summary>
        /// squared eccentricity
        /// </summary>
        public double e2;

        //default constructor
        public GCoordinate() { }

        //constructor with a spheroid representation
        public GCoordinate(double[] coordinate, double equatorialRadius, double inverseFlattening)
        {
            this.coordinate = coordinate;
            this.a = equatorialRadius;
            // Polar radius from flattening: for example, a = 6378137 with inverse flattening
            // 298.257223563 gives b of about 6356752.314.
            this.b = equatorialRadius * (1 - 1 / inverseFlattening);
        }

        //constructor with a spheroid representation
        public GCoordinate(double latitude, double longitude, double equatorialRadius, double polarRadius)
        {
            coordinate = new double[2] { latitude, longitude };
            this.a = equatorialRadius;
            this.b = polarRadius;
        }

        /// <summary>
        /// Turns latitude and longitude into Cartesian x, y, z on the ellipsoid surface with height
        /// zero, then rotates, scales and translates them and iterates back to latitude. The
        /// returned point keeps this point's radii, and the e2 field is overwritten with the first
        /// eccentricity squared.
        /// </summary>
        public GCoordinate HelmertTransform(double px, double py, double pz,    //translation in metres
                                   double ks,              //scale factor
                                   double rw, double rf, double rk)  //rotations in radians
        {
            double lat = this.coordinate[0] * Math.PI / 180;
            double lon = this.coordinate[1] * Math.PI / 180;

            e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double nu = a / Math.Sqrt(1 - e2 * (Math.Sin(lat) * Math.Sin(lat)));
            double x = nu * Math.Cos(lat) * Math.Cos(lon);
            double y = nu * Math.Cos(lat) * Math.Sin(lon);
            double z = nu * (1 - e2) * Math.Sin(lat);

            //Helmert transformation
            double cw = Math.Cos(rw);
            double cf = Math.Cos(rf);
            double ck = Math.Cos(rk);
            double sw = Math.Sin(rw);
            double sf = Math.Sin(rf);
            double sk = Math.Sin(rk);
            // The matrix is applied below through its columns, so it is used transposed. With all
            // rotations zero every cosine is 1 and every sine 0, giving the identity; with ks = 1
            // the step then only adds px, py and pz.
            double r11 = cf * ck;
            double r12 = -cf * sk;
            double r13 = sf;
            double r21 = sw * sf * ck + cw * sk;
            double r22 = -sw * sf * sk + cw * ck;
            double r23 = -sw * cf;
            double r31 = -cw * sf * ck + sw * sk;
            double r32 = cw * sf * sk + sw * ck;
            double r33 = cw * cf;

            double xp = px + ks * (r11 * x + r21 * y + r31 * z);
            double yp = py + ks * (r12 * x + r22 * y + r32 * z);
            double zp = pz + ks * (r13 * x + r23 * y + r33 * z);

            //convert cartesian to geographic (iterative)
            double lonp = Math.Atan2(yp, xp);
            // The first latitude estimate ignores flattening; longitude needs no iteration.
            double latp0, latp = Math.Atan2(zp, Math.Sqrt(xp * xp + yp * yp));
            e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            // lat holds the previous estimate, and on the first pass it still holds the input
            // latitude. The loop stops once two successive estimates differ by no more than 1e-10
            // radians.
            while (Math.Abs(lat - latp) > 1e-10)
            {
                latp0 = latp;
                double nup = a / Math.Sqrt(1 - e2 * Math.Sin(latp) * Math.Sin(latp));
                // hp is the height of the shifted point, needed because the translation moves it
                // off the surface.
                double hp = Math.Sqrt(xp * xp + yp * yp) / Math.Cos(latp) - nup;
                lat = latp0;
                latp = Math.Atan(zp / Math.Sqrt(xp * xp + yp * yp) * (1 / (1 - e2 * nup / (nup + hp))));
            }

            return new GCoordinate(lat / Math.PI * 180, lonp / Math.PI * 180, this.a, this.b);

        }

        /// <summary>
        /// Forward projection about the given central meridian, using this point's a and b.
        /// Latitude is mapped to an auxiliary latitude psir; its meridian arc gives northing, and
        /// an inverse hyperbolic sine of the longitude term gives easting. Both are scaled by k0
        /// and offset by the false values.
        /// </summary>
        public TMProjected TransverseMercartor(double scaleFactor, double falseEasting, double falseNorthing,
                                       double meridian)
        {
            double lat = this.coordinate[0] * Math.PI / 180;
            double lon = this.coordinate[1] * Math.PI / 180;
            lon = lon - meridian * Math.PI / 180;

            double k0 = scaleFactor;
            double n2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2);
            double nu2 = Math.Sqrt(1 + n2 * Math.Cos(lat) * Math.Cos(lat));
            double psi = Math.Sqrt(n2 * Math.Cos(lat) * Math.Cos(lat));

            double psir = Math.Atan(Math.Tan(lat) / Math.Cos(nu2 * lon) * (1 + psi * psi / 6 * (1 - 3 * Math.Sin(lat) * Math.Sin(lat)) * lon * lon * lon * lon));

            double nu = Math.Sqrt(1 + n2 * Math.Cos(psir) * Math.Cos(psir));
            double psi2 = Math.Sqrt(n2 * Math.Cos(psir) * Math.Cos(psir));
            double n = (a - b) / (a + b);

            double m1 = (1 + n * n / 4 + n * n * n * n / 64) * psir;
            double m2 = 1.5 * n * (1 - n * n / 8) * Math.Sin(2 * psir);
            double m4 = 0.9375 * n * n * (1 - n * n / 4) * Math.Sin(4 * psir);
            double m6 = 0.7291666666666666 * n * n * n * Math.Sin(6 * psir);
            double m8 = 0.615234375 * n * n * n * n * Math.Sin(8 * psir);

            // Meridian arc length from the equator to psir: the series in n, times a/(1+n), scaled
            // by k0.
            double m = a / (1 + n) * (m1 - m2 + m4 - m6 + m8) * k0;

            double n1 = m - .001 + falseNorthing;
            double n2r = Math.Tan(lon) * Math.Cos(psir) / nu * (1 + psi2 * psi2 * lon * lon * Math.Cos(psir)
                        * Math.Cos(psir) * (psi2 * psi2 / 6 + lon * lon / 10));
            // The log of x plus the square root of x squared plus one is the inverse hyperbolic
            // sine of n2r.
            n2r = Math.Log(n2r + Math.Sqrt(n2r * n2r + 1));
            // a squared over b is the same radius that Unproject divides by.
            double e1 = k0 * Math.Pow(a, 2) / b * n2r + falseEasting;

            return new TMProjected(e1, n1);
        }
    }

    /// <summary>
    /// e2 stays zero until HelmertTransform sets it.
    /// </summary>
    public class WGS84 : GCoordinate
    {
        //coordinate system constructor
        public WGS84(double latitude, double longitude)
        {
            this.coordinate = new double[2] { latitude, longitude };
            a = 6378137;
            b = 6356752.31424518;
        }
    }

    public class GreekGrid
    {
        /// <summary>
        /// Takes latitude then longitude in degrees. It shifts the point by fixed translations with
        /// no scale change or rotation, then projects with scale 0.9996, false easting 500000,
        /// false northing 0 and central meridian 24, and returns easting then northing.
        /// </summary>
        public static double[] WorldToGreek(double[] world)
        {
            return new WGS84(world[0], world[1]).HelmertTransform(199.723, -74.030, -246.018,    //translation
                                                        1,     //scale factor
                                                        0, 0, 0).TransverseMercartor(0.9996, 500000, 0, 24).coordinate;

        }

        /// <summary>
        /// Takes easting then northing and unprojects with the same constants on the WGS84 radii.
        /// It then applies the negated translations and yields latitude then longitude in degrees.
        /// </summary>
        public static double[] GreekToWorld(double[] greek)
        {
            double[] wgs84 = new TMProjected(greek[0], greek[1]).UnprojectToWGS84(0.9996, 500000, 0, 24)
            		.HelmertTransform(-199.723, 74.030, 246.018, 1, 0, 0, 0).coordinate;
            			
            // Copies into a new array instead of handing out the transformed point's own array.
            return new double[2] { wgs84[0], wgs84[1] };
        }
    }
}
