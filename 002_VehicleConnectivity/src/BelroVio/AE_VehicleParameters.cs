/*
 * Holds string keys for vehicle description fields such as make, model year and VIN, written in
 * PascalCase or capitals unlike the lowercase names in JSON_FIELD_NAMES.
 */
namespace VehicleConnectivity.BelroVio
{
  public class AE_VehicleParameters
  {
    public const string MAKE = "Make";
    public const string MODEL = "Model";
    public const string MODEL_YEAR = "ModelYear";
    public const string ENGINE_TYPE = "EngineType";
    public const string TRANSMISSION = "Transmission";
    public const string TRANSFER_CASE = "TransferCase";
    public const string PRODUCT_LINE = "ProductLine";
    public const string VIN = "VIN";
  }
}
