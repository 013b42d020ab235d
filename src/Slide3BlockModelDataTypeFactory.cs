using RFC.BlockModel;
using System.Collections.Generic;
using static RFC.BlockModel.BlockModelDataType;
using static RFC.BlockModel.DataTypeNameSet;

namespace Slide3BlockModel
{
  // A client should generate one of these factories for each type of datatype set they want to support.
  public class Slide3BlockModelDataTypeFactory : BlockModelDataTypeFactory<Slide3BlockModelDataTypeNames>
  {
    public Slide3BlockModelDataTypeFactory(Slide3BlockModelDataTypeNames nameSet) : base(nameSet)
    {
    }

    public override IEnumerable<BlockModelDataTypeCreator> GetDataTypeBuilders(IEnumerable<DataTypeName> name)
    {
      foreach (var n in name)
      {
        // Material gets its own creator. Every other name, including names outside this set, gets
        // the stats builder.
        if (n == this.NameSet.Material)
        {
          yield return new MaterialExample.creator(n);
          // Without this, the loop would carry on after the yield and also return a stats builder
          // for Material.
          continue; // avoid double dipping
        }

        yield return new StatsHavingBlockModelDataTypeTest.BlockModelDataTypeTestBuilderStats(n);

      }
    }
  }
}
