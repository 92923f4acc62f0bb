/*
 * Holds field-name strings as constants with no logic; the text mixes hyphens, underscores, spaces
 * and camel case, so a value cannot be inferred from its constant's name and must be copied
 * exactly.
 */
namespace VehicleConnectivity.BelroVio
{
  public class JSON_FIELD_NAMES
  {
    public const string ENGINE = "engine";
    public const string MAKE = "make";
    public const string MODEL = "model";
    /// <summary>
    /// PRODUCT_LINE and TRANSFER_CASE contain a space, as do INITIALIZATION_TYPE and INTERFACE_TYPE
    /// below, unlike the hyphenated names elsewhere.
    /// </summary>
    public const string PRODUCT_LINE = "product line";
    public const string TRANSFER_CASE = "transfer case";
    public const string TRANSMISSION = "transmission";
    public const string YEAR = "year";

    public const string ACTUATION_INDEX = "actuation-index";
    public const string CODE = "code";
    public const string COMMAND = "command";
    public const string COMMANDS = "commands";
    public const string DISPLAY_NAME = "display_name";
    public const string DISPLAY_UNITS = "display_units";
    public const string DESCRIPTION = "description";
    /// <summary>
    /// DTC_CODE and DTC_DESCRIPTION are camel case while the DTC status names just below are
    /// hyphenated.
    /// </summary>
    public const string DTC_CODE = "dtcCode";
    public const string DTC_DESCRIPTION = "dtcDescription";
    public const string DTC_STATUS_CLEARED = "dtc-status-cleared";
    public const string DTC_STATUS_HISTORY = "dtc-status-history";
    public const string DTC_STATUS_NOT_RAN = "dtc-status-notran";
    public const string ENHANCED_FREEZE_FRAME = "enhanced-freeze-frame";
    public const string GROUP = "group";
    public const string INDEX = "index";
    public const string INITIALIZATION_TYPE = "initialization type";
    public const string INSTRUCTIONS = "instructions";
    public const string INTERFACE_TYPE = "interface type";
    public const string IM_MONITORS = "im-monitors";
    public const string IMPERIAL_UNIT = "imperial_unit";
    public const string MIN_VALUE = "min_value";
    public const string MAX_VALUE = "max_value";
    public const string NAME = "name";
    public const string NOTES = "notes";
    public const string NUMBER_VALUE = "number-value";
    public const string PARAMETER = "parameter";
    public const string PENDING = "pending";
    public const string PRECISION = "precision";
    public const string PID = "pid";
    public const string UNIT = "unit";
    public const string UNITS = "units";
    public const string RESULT = "result";
    /// <summary>
    /// SELECTED is the only value that starts with a capital letter, so a case-sensitive match
    /// needs "Selected" exactly.
    /// </summary>
    public const string SELECTED = "Selected";
    public const string SENSORS = "sensors";
    public const string SENSOR_INDEX = "sensor-index";
    public const string SI_UNIT = "si_unit";
    public const string STATUS = "status";
    public const string SYSTEMS = "systems";
    /// <summary>
    /// TEXT_VALUE and TEXT__VALUE differ only by the doubled underscore but hold different text,
    /// "textValue" and "text-value"; choose the one whose spelling the other side uses.
    /// </summary>
    public const string TEXT_VALUE = "textValue";
    public const string TEXT__VALUE = "text-value";
    public const string TITLE = "title";
    public const string VALUE = "value";
    public const string VALUES = "values";
    public const string VIN = "vin";
  }
}
