/*
 * Holds shared string constants for interface and initialization choices, vehicle makes, systems,
 * command names and DTC status text, plus two static lookups filled by the static constructor. The
 * constructor runs once, on first use of a static non-const member such as AE_ObdParameterMap,
 * AE_Makes or LookUpOBDIIParameterNumber. Const fields are inlined at compile time, so reading
 * them does not run it. InitObdParameters fills the description-to-number map that
 * LookUpOBDIIParameterNumber reads. PopulateMakes builds AE_Makes from literals that repeat the
 * Makes constants in the same order.
 */
using System.Collections.Generic;

namespace VehicleConnectivity.BelroVio
{
  /// <summary>
  /// Mixes const strings, which callers get at compile time, with static collections that exist
  /// only after the static constructor has run; with no instance members, an instance of this class
  /// carries no state.
  /// </summary>
  public class AE_Defines
  {
    /// <summary>
    /// TRUE and FALSE are text, not bool, so they compare as strings; for example "True" is not
    /// equal to TRUE under ordinal comparison.
    /// </summary>
    public const string TRUE = "true";
    public const string FALSE = "false";
    public const string BIT = "Bit";
    public const string HEX = "HEX";
    public const string ASCII = "ASCII";
    public const string STATUS = "Status";
    public const string NO_UNIT = "-";
    /// <summary>
    /// The stored and pending labels both begin with the text of DTC_STATUS_UNKNOWN, "Status: ",
    /// which on its own leaves the status word empty.
    /// </summary>
    public const string DTC_STATUS_STORED = "Status: Stored";
    public const string DTC_STATUS_PENDING = "Status: Pending";
    public const string DTC_STATUS_UNKNOWN = "Status: ";
    public const string DTC_DESC_UNKNOWN = "Unknown Trouble Code Description";

    /// <summary>
    /// Runs once, before the first access to AE_ObdParameterMap, AE_Makes or
    /// LookUpOBDIIParameterNumber; if either initializer throws, for example on a repeated
    /// dictionary key, later uses of those members throw TypeInitializationException.
    /// </summary>
    static AE_Defines()
    {
      // OBD-II parameters
      InitObdParameters();
      // Neither initializer reads what the other builds, so the order of these two calls does not
      // affect the result.
      PopulateMakes();
    }

    /// <summary>
    /// AUTO_DETECT sits beside the bus names as one more selectable value of the same kind.
    /// </summary>
    public class Interfaces
    {
      public const string J1850_PWM = "J1850 PWM";
      public const string J1850_VPW = "J1850 VPW";
      public const string CAN = "CAN";
      public const string CAN_29_Bit = "CAN (29-Bit)";
      public const string ISO9141_2 = "ISO9141-2";
      public const string KWP2000 = "KWP2000";
      public const string AUTO_DETECT = "Auto Detect";
    }

    /// <summary>
    /// Text values for the initialization choice, held apart from the bus choice in Interfaces.
    /// </summary>
    public class Initializations
    {
      public const string OBD2_COMPLIANT = "OBD-II Compliant";
      public const string NON_OBD2 = "Non-OBD-II Only";
      public const string KWP2000_ECM_INIT = "KWP2000 Forced ECM Init";
      public const string CAN_PHYSICAL_ADDRESSING = "CAN Physical Addressing";
    }

    /// <summary>
    /// Each constant here has the same text as the matching literal in PopulateMakes, but the list
    /// does not reference these constants, so renaming a make means editing both places to keep
    /// Makes and AE_Makes in step.
    /// </summary>
    public class Makes
    {
      public const string GENERIC_OBD2 = "Generic OBD-II";
      public const string ACURA = "Acura";
      public const string ALFA_ROMEO = "Alfa Romeo";
      public const string AUDI = "Audi";
      public const string ASTON_MARTIN = "Aston Martin";
      public const string BENTLEY = "Bentley";
      public const string BMW = "BMW";
      public const string BUICK = "Buick";
      public const string CADILLAC = "Cadillac";
      public const string CHEVROLET = "Chevrolet";
      public const string CHRYSLER = "Chrysler";
      public const string CITROEN = "Citroen";
      public const string DAEWOO = "Daewoo";
      public const string DODGE = "Dodge";
      public const string EAGLE = "Eagle";
      public const string FIAT = "Fiat";
      public const string FERRARI = "Ferrari";
      public const string FORD = "Ford";
      public const string FORD_OF_EUROPE = "Ford Of Europe";
      public const string GMC = "GMC";
      public const string GEO = "Geo";
      public const string HOLDEN = "Holden";
      public const string HONDA = "Honda";
      public const string HUMMER = "Hummer";
      public const string HYUNDAI = "Hyundai";
      public const string INFINITI = "Infiniti";
      public const string ISUZU = "Isuzu";
      public const string JAGUAR = "Jaguar";
      public const string JEEP = "Jeep";
      public const string KIA = "Kia";
      public const string LAMBORGHINI = "Lamborghini";
      public const string LAND_ROVER = "Land Rover";
      public const string LEXUS = "Lexus";
      public const string LINCOLN = "Lincoln";
      public const string LOTUS = "Lotus";
      public const string MASERATI = "Maserati";
      public const string MAZDA = "Mazda";
      public const string MERCEDES_BENZ = "Mercedes Benz";
      public const string MERCURY = "Mercury";
      public const string MITSUBISHI = "Mitsubishi";
      public const string MINI = "MINI";
      public const string NISSAN = "Nissan";
      public const string OLDSMOBILE = "Oldsmobile";
      public const string OPEL = "Opel";
      public const string PANOZ = "Panoz";
      public const string PLYMOUTH = "Plymouth";
      public const string PONTIAC = "Pontiac";
      public const string PORSCHE = "Porsche";
      public const string PEUGEOT = "Peugeot";
      public const string RENAULT = "Renault";
      public const string SAAB = "SAAB";
      public const string SALEEN = "Saleen";
      public const string SATURN = "Saturn";
      public const string SCION = "Scion";
      public const string SEAT = "Seat";
      public const string SKODA = "Skoda";
      public const string SMART = "SMART";
      public const string SUBARU = "Subaru";
      public const string SUZUKI = "Suzuki";
      public const string TOYOTA = "Toyota";
      public const string TOYOTA_EUROPE = "Toyota of Europe";
      public const string VOLKSWAGEN = "Volkswagen";
      public const string VOLVO = "Volvo";
      public const string WORKHORSE = "Workhorse";
      public const string ALL_MODELS = "All Models";
    }

    /// <summary>
    /// Systems.GENERIC_OBD2 has the same text as Makes.GENERIC_OBD2, so a string holding "Generic
    /// OBD-II" matches both.
    /// </summary>
    public class Systems
    {
      public const string GENERIC_OBD2 = "Generic OBD-II";
      public const string GENERIC_POWERTRAIN = "Generic Powertrain";
    }

    /// <summary>
    /// Command names are lowercase words joined by hyphens and are matched by their text;
    /// ScanToolClient.ReadMessages, for example, finds sensor updates by searching each received
    /// line for UPDATE_SENSOR.
    /// </summary>
    public class Commands
    {
      public const string DEFAULT_SETTINGS = "default-settings";
      public const string SET_UNITS = "set-units";
      public const string SET_INTERFACE_TYPE = "set-interface-type";
      public const string SET_INITIALIZATION_TYPE = "set-initialization-type";
      public const string CONNECT_VEHICLE = "connect-to-vehicle";
      public const string DISCONNECT_VEHICLE = "disconnect-from-vehicle";
      public const string RETRIEVE_VIN = "retrieve-vin";
      public const string CLEAR_CODES = "clear-dtcs";
      public const string READ_CODES = "retrieve-dtcs";
      public const string EMISSIONS = "retrieve-onboardtest-information";
      public const string ACTIVATE_SENSOR = "activate-sensor";
      public const string DEACTIVATE_SENSOR = "deactivate-sensor";
      /// <summary>
      /// Any received line that contains this text goes to ScanToolClient.OnSensorUpdate instead of
      /// the reply buffer, so sensor updates never reach ReceivedMsgsBuffer.
      /// </summary>
      public const string UPDATE_SENSOR = "update-sensor-value";
      public const string STOP_ALL_SENSORS = "stop-all-sensors";
      public const string UPDATE_ACTUATION = "update-actuation";
      public const string ACTIVATE_ACTUATION = "activate-actuation";
      public const string DEACTIVATE_ACTUATION = "deactivate-actuation";
      public const string DISABLE_ACTUATION = "disable-actuation";
      public const string STOP_ALL_ACTUATIONS = "stop-all-actuations";

      // autodetect VCI commands
      public const string SET_VEHICLE_MAKE = "set-vehicle-make";
      public const string SET_VEHICLE_MODEL = "set-vehicle-model";
      public const string SET_VEHICLE_YEAR = "set-vehicle-year";
      public const string SET_VIN = "set-vin";
      public const string SET_ENGINE_TYPE = "set-engine-type";
      public const string SET_PRODUCT_LINE = "set-product-line";
      public const string SET_TRANSMISSION = "set-transmission";
      public const string SET_TRANSFER_CASE = "set-transfer-case";
      public const string EMBEDDED_COMMAND = "embedded-system-command";
      public const string REBOOT = "reboot";
      public const string AP_MODE = "ap-mode";
      public const string CONFIG_WEBSITE = "config-website";

      // notifications
      public const string OBDII_NOTIFY_UPDATE = "obdii-notify-update";
      public const string CLEAR_CODES_NOTIFY_UPDATE = "dtc-clear-notify";
      public const string DTCS_NOTIFY_UPDATE = "dtc-progress-update";
      public const string FF_NOTIFY_UPDATE = "freezeframe-notify-update";

      public const string DISPLAY_MESSAGE_BOX = "display-message-box";
      
      // autodetect commands
      public const string AUTO_UPDATE_PROGRESS = "autodetect-progress-update";
    }

    // This Dictionary will map OBD-II parameters to their respective parameter numbers in ISO 15031-5.
    //
    public static Dictionary<string, short> AE_ObdParameterMap { get; set; }
    /// <summary>
    /// Filled by PopulateMakes with 65 entries, from "Generic OBD-II" first to "All Models" last;
    /// the order is insertion order, which is not strictly alphabetical ("Audi" comes before "Aston
    /// Martin", "Fiat" before "Ferrari").
    /// </summary>
    public static List<string> AE_Makes { get; set; }

    // Documented in Table A.7 of ISO 15031-5
    protected static void InitObdParameters()
    {
      // Uses the default string comparer, so lookups are case-sensitive and must match the
      // description exactly, spaces and punctuation included; Add throws ArgumentException if a
      // description is added twice.
      AE_ObdParameterMap = new Dictionary<string, short>();
      AE_ObdParameterMap.Add("Calculated Load", 0x04);
      AE_ObdParameterMap.Add("Coolant Temperature", 0x05);
      AE_ObdParameterMap.Add("Short Term Fuel Trim Bank One", 0x06);
      AE_ObdParameterMap.Add("Long Term Fuel Trim Bank One", 0x07);
      AE_ObdParameterMap.Add("Fuel Pressure", 0x0A);
      AE_ObdParameterMap.Add("Intake Manifold Absolute Pressure", 0x0B);
      AE_ObdParameterMap.Add("Engine RPM", 0x0C);
      AE_ObdParameterMap.Add("Vehicle Speed", 0x0D);
      AE_ObdParameterMap.Add("Ignition Timing Advance for #1", 0x0E);
      AE_ObdParameterMap.Add("Intake Air Temperature", 0x0F);
      AE_ObdParameterMap.Add("Air Flow Rate From Mass Air Flow Sensor", 0x10);
      AE_ObdParameterMap.Add("Absolute Throttle Position", 0x11);
      // Some values exceed one byte, such as 0x0111 here, which is why the map holds short rather
      // than byte; all values in the map are distinct and none is 0x00.
      AE_ObdParameterMap.Add("B1S1 O2 Sensor Output Voltage", 0x0111);
      AE_ObdParameterMap.Add("B1S1 O2 Sensor Fuel Trim", 0x14);
      AE_ObdParameterMap.Add("B1S2 O2 Sensor Output Voltage", 0x0112);
      AE_ObdParameterMap.Add("B1S2 O2 Sensor Fuel Trim", 0x15);
      AE_ObdParameterMap.Add("B1S3 O2 Sensor Output Voltage", 0x0113);
      AE_ObdParameterMap.Add("B1S3 O2 Sensor Fuel Trim", 0x16);
      AE_ObdParameterMap.Add("B1S4 O2 Sensor Output Voltage", 0x0114);
      AE_ObdParameterMap.Add("B1S4 O2 Sensor Fuel Trim", 0x17);
      AE_ObdParameterMap.Add("B2S1 O2 Sensor Output Voltage", 0x0121);
      AE_ObdParameterMap.Add("B2S1 O2 Sensor Fuel Trim", 0x18);
      AE_ObdParameterMap.Add("B2S2 O2 Sensor Output Voltage", 0x0122);
      AE_ObdParameterMap.Add("B2S2 O2 Sensor Fuel Trim", 0x19);
      AE_ObdParameterMap.Add("B2S3 O2 Sensor Output Voltage", 0x0123);
      AE_ObdParameterMap.Add("B2S3 O2 Sensor Fuel Trim", 0x1A);
      AE_ObdParameterMap.Add("B2S4 O2 Sensor Output Voltage", 0x0124);
      AE_ObdParameterMap.Add("B2S4 O2 Sensor Fuel Trim", 0x1B);
      AE_ObdParameterMap.Add("Fuel Rail Pressure Relative To Manifold Vacuum", 0x22);
      AE_ObdParameterMap.Add("Fuel Rail Pressure", 0x23);
      AE_ObdParameterMap.Add("B1S1 Wide Band O2 Sensor Equivalence Ratio", 0x24);
      AE_ObdParameterMap.Add("B1S1 Wide Band O2 Sensor Voltage", 0x0211);
      AE_ObdParameterMap.Add("B1S2 Wide Band O2 Sensor Equivalence Ratio", 0x25);
      AE_ObdParameterMap.Add("B1S2 Wide Band O2 Sensor Voltage", 0x0212);
      AE_ObdParameterMap.Add("B1S3 Wide Band O2 Sensor Equivalence Ratio", 0x26);
      AE_ObdParameterMap.Add("B1S3 Wide Band O2 Sensor Voltage", 0x0213);
      AE_ObdParameterMap.Add("B1S4 Wide Band O2 Sensor Equivalence Ratio", 0x27);
      AE_ObdParameterMap.Add("B1S4 Wide Band O2 Sensor Voltage", 0x0214);
      AE_ObdParameterMap.Add("B2S1 Wide Band O2 Sensor Equivalence Ratio", 0x28);
      AE_ObdParameterMap.Add("B2S1 Wide Band O2 Sensor Voltage", 0x0221);
      AE_ObdParameterMap.Add("B2S2 Wide Band O2 Sensor Equivalence Ratio", 0x29);
      AE_ObdParameterMap.Add("B2S2 Wide Band O2 Sensor Voltage", 0x0222);
      AE_ObdParameterMap.Add("B2S3 Wide Band O2 Sensor Equivalence Ratio", 0x2A);
      AE_ObdParameterMap.Add("B2S3 Wide Band O2 Sensor Voltage", 0x0223);
      AE_ObdParameterMap.Add("B2S4 Wide Band O2 Sensor Equivalence Ratio", 0x2B);
      AE_ObdParameterMap.Add("B2S4 Wide Band O2 Sensor Voltage", 0x0224);
      AE_ObdParameterMap.Add("Commanded EGR", 0x2C);
      AE_ObdParameterMap.Add("EGR Error", 0x2D);
      AE_ObdParameterMap.Add("Commanded Evaporative Purge", 0x2E);
      AE_ObdParameterMap.Add("Fuel Level Input", 0x2F);
      AE_ObdParameterMap.Add("Evaporative System Vapor Pressure", 0x32);
      AE_ObdParameterMap.Add("Barometric Pressure", 0x33);
      AE_ObdParameterMap.Add("B1S1 Wide Band O2 Sensor 2 Current", 0x0311);
      AE_ObdParameterMap.Add("B1S2 Wide Band O2 Sensor 2 Current", 0x0312);
      AE_ObdParameterMap.Add("B1S3 Wide Band O2 Sensor 2 Current", 0x0313);
      AE_ObdParameterMap.Add("B1S4 Wide Band O2 Sensor 2 Current", 0x0314);
      AE_ObdParameterMap.Add("B2S1 Wide Band O2 Sensor 2 Current", 0x0321);
      AE_ObdParameterMap.Add("B2S2 Wide Band O2 Sensor 2 Current", 0x0322);
      AE_ObdParameterMap.Add("B2S3 Wide Band O2 Sensor 2 Current", 0x0323);
      AE_ObdParameterMap.Add("B2S4 Wide Band O2 Sensor 2 Current", 0x0324);
      AE_ObdParameterMap.Add("B1S1 Catalyst Temperature", 0x3C);
      AE_ObdParameterMap.Add("B1S2 Catalyst Temperature", 0x3D);
      AE_ObdParameterMap.Add("B2S1 Catalyst Temperature", 0x3E);
      AE_ObdParameterMap.Add("B2S2 Catalyst Temperature", 0x3F);
      AE_ObdParameterMap.Add("Control Module Voltage", 0x42);
      AE_ObdParameterMap.Add("Absolute Load Value", 0x43);
      AE_ObdParameterMap.Add("Commanded Equivalence Ratio", 0x44);
      AE_ObdParameterMap.Add("Relative Throttle Position", 0x45);
      AE_ObdParameterMap.Add("Ambient Air Temperature", 0x46);
      AE_ObdParameterMap.Add("Absolute Throttle Position B", 0x47);
      AE_ObdParameterMap.Add("Absolute Throttle Position C", 0x48);
      AE_ObdParameterMap.Add("Absolute Throttle Position D", 0x49);
      AE_ObdParameterMap.Add("Absolute Throttle Position E", 0x4A);
      AE_ObdParameterMap.Add("Absolute Throttle Position F", 0x4B);
      AE_ObdParameterMap.Add("Commanded Throttle Actuator Control", 0x4C);
      AE_ObdParameterMap.Add("Fuel Type", 0x51);
      AE_ObdParameterMap.Add("Alcohol Fuel Percentage", 0x52);
      AE_ObdParameterMap.Add("Absolute Evaporative System Vapor Pressure", 0x53);
    }


    /// <summary>
    /// Returns the number for an exact description, or 0 when the description is not in the map;
    /// since no entry maps to 0, a 0 result always means not found. For example "Engine RPM" gives
    /// 0x0C, while "engine rpm" gives 0 because matching is case-sensitive. A null description
    /// makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public static short LookUpOBDIIParameterNumber(string parameterDescription)
    {
      short parameterNumber = 0x00;
      // TryGetValue does a single lookup and reports a miss by returning false instead of throwing
      // KeyNotFoundException as the indexer would.
      if (!AE_ObdParameterMap.TryGetValue(parameterDescription, out parameterNumber))
      {
        // TryGetValue already leaves the out value at 0 on a miss; this assignment only states the
        // fallback explicitly.
        parameterNumber = 0x00;
      }

      return parameterNumber;
    }

    /// <summary>
    /// Collects the makes in a local list and assigns AE_Makes only at the end, so the property
    /// never holds a partly filled list.
    /// </summary>
    protected static void PopulateMakes()
    {
      var makes = new List<string>();

      // "Generic OBD-II" goes first, ahead of every named make; the order of these calls is the
      // order callers see in AE_Makes.
      makes.Add("Generic OBD-II");
      makes.Add("Acura");
      makes.Add("Alfa Romeo");
      makes.Add("Audi");
      makes.Add("Aston Martin");
      makes.Add("Bentley");
      makes.Add("BMW");
      makes.Add("Buick");
      makes.Add("Cadillac");
      makes.Add("Chevrolet");
      makes.Add("Chrysler");
      makes.Add("Citroen");
      makes.Add("Daewoo");
      makes.Add("Dodge");
      makes.Add("Eagle");
      makes.Add("Fiat");
      makes.Add("Ferrari");
      makes.Add("Ford");
      makes.Add("Ford Of Europe");
      makes.Add("GMC");
      makes.Add("Geo");
      makes.Add("Holden");
      makes.Add("Honda");
      makes.Add("Hummer");
      makes.Add("Hyundai");
      makes.Add("Infiniti");
      makes.Add("Isuzu");
      makes.Add("Jaguar");
      makes.Add("Jeep");
      makes.Add("Kia");
      makes.Add("Lamborghini");
      makes.Add("Land Rover");
      makes.Add("Lexus");
      makes.Add("Lincoln");
      makes.Add("Lotus");
      makes.Add("Maserati");
      makes.Add("Mazda");
      makes.Add("Mercedes Benz");
      makes.Add("Mercury");
      makes.Add("Mitsubishi");
      makes.Add("MINI");
      makes.Add("Nissan");
      makes.Add("Oldsmobile");
      makes.Add("Opel");
      makes.Add("Panoz");
      makes.Add("Plymouth");
      makes.Add("Pontiac");
      makes.Add("Porsche");
      makes.Add("Peugeot");
      makes.Add("Renault");
      makes.Add("SAAB");
      makes.Add("Saleen");
      makes.Add("Saturn");
      makes.Add("Scion");
      makes.Add("Seat");
      makes.Add("Skoda");
      makes.Add("SMART");
      makes.Add("Subaru");
      makes.Add("Suzuki");
      makes.Add("Toyota");
      makes.Add("Toyota of Europe");
      makes.Add("Volkswagen");
      makes.Add("Volvo");
      makes.Add("Workhorse");
      makes.Add("All Models");

      // Each call replaces the list with a new one, so a caller holding the previous reference
      // keeps the previous list; the static constructor makes this call once.
      AE_Makes = makes;                              
    }
  }
}
