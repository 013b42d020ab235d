/*
 * Converts a block model to and from a file. Writing wraps each data type in a dimension handler
 * chosen by its value type, storing material strings as remapped 16-bit IDs. It then copies the
 * offset coordinate system into the serializer's coordinate record and passes both, with an index
 * manager, to the file writer. Reading pulls metadata, then coordinates, then block data. A
 * dispatcher built from the Slide3 data type factory and the material map collects builders during
 * that read, and their data types form a new model with a hash-based indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlockModelSerializerManaged;
using BlockModelSerializerManaged.JSONParsable;
using RFC.BlockModel;
namespace Slide3BlockModel
{
  public static class FileWriterHelper
  {
    public static void WriteBlockModel(BlockModelNew bm, string fileName, Dictionary<string, short> materialIDRemapper)
    {
      List<DimHandler> dims = new List<DimHandler>();
      Slide3BlockModelDataTypeNames names = Slide3BlockModelDataTypeNamesSingleton.Instance;
      foreach (var dt in bm.GetAllDataTypes())
      {
        var asStringV = dt as IValueHavingBlockModelQuery<string>;
        if (asStringV != null)
        {
          if (dt.DataName == names.Material)
          {
            // Slots start null and are filled by remapped ID, so IDs must lie in 0..Count-1 or the
            // list indexer throws. For example, {Rock:0, Soil:2, Clay:-1} gives [Rock, null,
            // Soil], with Clay left out by the negative check.
            List<string> matInThisModel = new List<string>(new string[materialIDRemapper.Count]);
            // map is from string to type ALREADY REMAPPED
            foreach (var map in materialIDRemapper)
            {
              if (map.Value >= 0)
              {
                matInThisModel[map.Value] = map.Key;
              }
            }
            // May have nulls if there are values in the parent object that weren't used by this BM;
            // only the trailing ones are dropped, so each name keeps its remapped ID as its index.
            matInThisModel = matInThisModel.Take(matInThisModel.FindLastIndex(s => s != null) + 1).ToList();
            dims.Add(new dimensionInt16StringRemapped(asStringV, matInThisModel, materialIDRemapper, dt.DataName));
          }
          else
          {
            dims.Add(new dimensionString(asStringV, dt.DataName));
          }
          // The string test runs first, so a type exposing several value interfaces is written as
          // strings; a type matching none of the three gets no dimension.
          continue; // next
        }
        var asIntV = dt as IValueHavingBlockModelQuery<Int32>;
        if (asIntV != null)
        {
          dims.Add(new dimensionInt(asIntV, dt.DataName));
          continue; // next
        }
        var asDoubleV = dt as IValueHavingBlockModelQuery<Double>;
        if (asDoubleV != null)
        {
          dims.Add(new dimensionDouble(asDoubleV, dt.DataName));
          continue; // next
        }
      }
      IndexManager im = new IndexManager(bm);
      BlockTypeMeta tpMeta = new BlockTypeMeta();
      tpMeta.version = 1;
      tpMeta.type = "Alpha"; // required, but only "Compressed Block" has a special meaning
      BlockModelSerializerManaged.JSONParsable.BlockModelCoordinateSystem bmCoordinates = new BlockModelSerializerManaged.JSONParsable.BlockModelCoordinateSystem();
      bmCoordinates.coordSystemMeta = new BlockTypeMeta();
      // Any other coordinate system leaves the record's rotation, scales and offsets as a new
      // record has them.
      var asCoordSys = bm.Coordinates as BlockModelCoordinateSystemWithOffset;
      if (asCoordSys != null)
      {
        bmCoordinates.rotation = asCoordSys.RadiansAroundVerticalWhenLookingDown;
        bmCoordinates.xScale = asCoordSys.XSize;
        bmCoordinates.yScale = asCoordSys.YSize;
        bmCoordinates.zScale = asCoordSys.ZSize;
        bmCoordinates.xOffset = asCoordSys.OriginOffset.Item1;
        bmCoordinates.yOffset = asCoordSys.OriginOffset.Item2;
        bmCoordinates.zOffset = asCoordSys.OriginOffset.Item3;
      }
      BlockModelFileWriter fileWriter = new BlockModelFileWriter(tpMeta, bmCoordinates, im, dims);
      fileWriter.WriteFile(fileName);
    }


    public static BlockModelNew ReadBlockModel(string fileName, Dictionary<Int16, string> matMap)
    {
      BlockModelFileReader reader = new BlockModelFileReader(fileName);
      // Metadata is read first and coordinates next; the returned record's rotation, scales and
      // offsets rebuild the coordinate system below.
      reader.ReadMeta();
      BlockModelSerializerManaged.JSONParsable.BlockModelCoordinateSystem bmCoordinates = reader.ReadCoordinates();
      BlockModelCoordinateSystemWithOffset coordSys = new BlockModelCoordinateSystemWithOffset(
        bmCoordinates.rotation,
        (bmCoordinates.xScale, bmCoordinates.yScale, bmCoordinates.zScale),
        (bmCoordinates.xOffset, bmCoordinates.yOffset, bmCoordinates.zOffset)
        );
      FileReaderDispatcher builderGenerator = new FileReaderDispatcher(new Slide3BlockModelDataTypeFactory(Slide3BlockModelDataTypeNamesSingleton.Instance), matMap);
      reader.ReadFile(builderGenerator);
      // Each builder the dispatcher gathered during ReadFile contributes one data type to the new
      // model.
      return new BlockModelNew(
        coordSys,
        new HashBasedIndexer(),
        builderGenerator.Builders.Select(x => x.BuildDataType())
        );
    }
  }
}
