/*
 * Compile-time constants shared by the connectivity code: two size limits, sentinel values for
 * missing or rejected results, and the unit label strings attached to vehicle parameter values.
 * Every member is a public const, so its value is copied into calling code at compile time, and
 * callers in other assemblies must be rebuilt to see a change.
 */
namespace VehicleConnectivity.Defines
{
    public class Constants
    {
        public const int OBD_MSG_SIZE = 7;
        public const int MAX_NUM_FFFR = 1; //Max number of messages read during a FFFR protocol

        #region UNDEFINED variables

        /// <summary>
        /// UNDEFINED is the general "not set" marker; VehicleParameterResults stores its string
        /// form "-1" as its starting error.
        /// </summary>
        public const int UNDEFINED = -1;
        public const short INVALID_PID = -1;
        /// <summary>
        /// These labels stand in for a value when a result could not be produced, such as when no
        /// data or a negative response came back.
        /// </summary>
        public const string NO_RESULT = "No Data";
        public const string NEG_RESP = "Neg Resp";
        public const string NO_UNITS = "NA";

        #endregion

        #region Temperature unit defines

        /// <summary>
        /// The escapes use four hex digits because C# \x reads up to four: "\x00B0F" is the degree
        /// sign followed by F, while "\xB0F" would be read as the single character U+0B0F.
        /// </summary>
        public const string DEGREES_FAHRENHEIT = "\x00B0F";
        public const string DEGREES_CELSIUS = "\x00B0C";

        #endregion

        #region Pressure unit defines

        public const string POUNDS_PER_SQUARE_INCH = "psi";
        public const string BARS = "bars";
        public const string MILLIBARS = "mbars";
        public const string PASCALS = "Pa";
        public const string KILOPASCALS = "kpa";

        #endregion

        #region Distance unit defines

        public const string MILES = "mi";
        public const string KILOMETERS = "km";

        #endregion

        #region Speed unit defines

        public const string MILES_PER_HOUR = "mph";
        public const string KILOMETERS_PER_HOUR = "kmph";
        
        #endregion

        #region Role unit defines

        public const string PERCENTAGE = "%";
        
        #endregion

        #region Fuel Rate defines

        public const string GALLONS_PER_SECOND = "g/s";
        public const string GALLONS_PER_HOUR = "gal/hr";

        #endregion

        #region Time unit defines

        public const string SECONDS = "sec";
        public const string MINUTES = "min";
        public const string HOURS = "hrs";
        
        #endregion

        #region RPM unit defines
        
        public const string REVOLUTIONS_PER_MINUTE = "rpm";
        
        #endregion

        #region Voltage and Current unit defines
        
        public const string VOLTAGE = "V";
        public const string VOLTS = "volts";
        public const string CURRENT = "mA";
        
        #endregion

        #region Degrees and Lambda defines

        public const string DEGREES = "\x00B0";
        public const string LAMBDA = "\x03BB";

        #endregion

        #region Injection rate defines

        public const string LITERS_PER_HOUR = "L/h";

        #endregion

        #region dioxide defines

        public const string PARTS_PER_MILLION = "ppm";

        #endregion

        #region Torque defines

        public const string FOOT_POUNDS = "ft lb";
        public const string NEWTON_METERS = "Nm";

        #endregion

        #region Emissions defines

        /// <summary>
        /// \x00B3 is the superscript three, so these labels display as mg/ft³ and mg/m³.
        /// </summary>
        public const string MILLIGRAMS_PER_CUBEDFOOT = "mg/ft\x00B3";
        public const string MILLIGRAMS_PER_CUBEDMETER = "mg/m\x00B3";

        #endregion
    }
}
