/*
 * Lists the data type names this block model set recognizes. Material is compared against in the
 * writer and the factory, which route material strings to their own remapped-ID and creator path.
 */
using RFC.BlockModel;

namespace Slide3BlockModel
{
  public class Slide3BlockModelDataTypeNames : DataTypeNameSet
  {
    public DataTypeName Material = BuildName("Material");
    public DataTypeName Dip = BuildName("Dip");
    public DataTypeName DipDirection = BuildName("Dip Direction");
    public DataTypeName UCS = BuildName("UCS");
    public DataTypeName GSI = BuildName("GSI");
    public DataTypeName MI = BuildName("mi");
    public DataTypeName D = BuildName("Disturbance");
    public DataTypeName Cohesion = BuildName("Cohesion");
    public DataTypeName Phi = BuildName("Friction Angle");

  }

}
