namespace GALNONIX.Mobile.TorbeMex.Services
{
    /// <summary>A place on the earth, in degrees, as the device's location services report it.</summary>
    public class Position
    {
        /// <summary>
        /// Leaves Latitude and Longitude at 0.0 until set. Neither setter checks the range.
        /// </summary>
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
