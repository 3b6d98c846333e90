/*
 * Computes great-circle distance and initial bearing between two points given in degrees, and
 * shifts a point by a distance. Distance and bearing pass degrees through toRadians before the
 * trigonometry; bearing turns its result back with toDegrees.
 */
using System;
namespace myDepartures
{
    public static class HaversineFormula
    {
        // Distance in Kilomaters and Miles
        public static double CalculateDistance(bool unitMile, double lat1, double lon1, double lat2, double lon2)
        {
            // The radius sets the result's unit: 3959 gives miles, 6372.8 kilometres.
            double R = (unitMile) ? 3959 : 6372.8; // In miles and km

            double dLat = toRadians(lat2 - lat1);
            double dLon = toRadians(lon2 - lon1);

            lat1 = toRadians(lat1);
            lat2 = toRadians(lat2);

            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Sin(dLon / 2) * Math.Sin(dLon / 2) * Math.Cos(lat1) * Math.Cos(lat2);
            // c is the central angle in radians; one degree of latitude apart gives c ≈ 0.01745,
            // about 111.2 km.
            double c = 2 * Math.Asin(Math.Sqrt(a));

            return R * c;
        }

        // Convert to Radians.
        public static double toRadians(double angle)
        {
            return Math.PI * angle / 180;
        }

        // Convert to degrees
        public static double toDegrees(double angle)
        {
            return angle * 180 / Math.PI;
        }

        public static double[] calculateGeoOffset(double Lat, double Lng, double offset, bool parm)
        {
            // Radius in metres, so offset must be metres; parm true moves north and west, false
            // south and east, with the longitude step scaled by 1/cos(Lat).
            double r_earth = 6378 * 1000;

            var offsetLat = parm ? Lat + (offset / r_earth) * (180 / Math.PI) : Lat - (offset / r_earth) * (180 / Math.PI);
            var offsetLng = parm ? Lng - (offset / r_earth) * (180 / Math.PI) / Math.Cos(Lat * Math.PI / 180) : Lng + (offset / r_earth) * (180 / Math.PI) / Math.Cos(Lat * Math.PI / 180);

            return new double[] { offsetLat, offsetLng };
        }

        // Bearing 
        public static double calculateBearing(double lat1, double lon1, double lat2, double lon2)
        {
            lat1 = toRadians(lat1);
            lat2 = toRadians(lat2);
            lon1 = toRadians(lon1);
            lon2 = toRadians(lon2);

            double dLon = lon2 - lon1;
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            double angle = toDegrees(Math.Atan2(y, x));
            // Atan2 returns -180..180; -90 becomes 270, and exactly 0 becomes 360.
            angle = (angle > 0) ? angle : 360 + angle;

            return angle;
        }
    }
}
