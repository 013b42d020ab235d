// Builds a small block model, writes it to the file named on the command line, reads it back
// and prints what was read.
using System;
using System.Collections.Generic;
using System.Linq;
using RFC.BlockModel;
using Slide3BlockModel;

var names = Slide3BlockModelDataTypeNamesSingleton.Instance;
var factory = new Slide3BlockModelDataTypeFactory(names);
// The casts below rely on the builders coming back in the order the names are given: Material as a
// string column, then GSI and Dip as double columns.
var builders = factory.GetDataTypeBuilders(new[] { names.Material, names.GSI, names.Dip }).ToList();
var material = (BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric)builders[0];
var gsi = (BlockModelDataType<double>.BlockModelDataTypeCreatorGeneric)builders[1];
var dip = (BlockModelDataType<double>.BlockModelDataTypeCreatorGeneric)builders[2];
material.AddDataGeneric("Granite", (0, 0, 0));
material.AddDataGeneric("Shale", (-3, -1, 2));
gsi.AddDataGeneric(55, (0, 0, 0));
gsi.AddDataGeneric(0, (-3, -1, 2));
dip.AddDataGeneric(30, (0, 0, 0));
dip.AddDataGeneric(-45, (4, 1, 1)); // held only by a numeric column

// The rotation is 0.5 radians, the cells are 10 by 10 by 5 and the origin offset is (1000, 2000,
// 300). The constructor hands the model to the HashBasedIndexer to gather its cells.
var model = new BlockModelNew(
	new BlockModelCoordinateSystemWithOffset(0.5, (10, 10, 5), (1000, 2000, 300)),
	new HashBasedIndexer(),
	builders.Select(b => b.BuildDataType()));

// Each material name is written as its Int16 code, and the inverted table passed to the read turns
// the codes back into names.
var remapper = new Dictionary<string, short> { { "Granite", 0 }, { "Shale", 1 } };
FileWriterHelper.WriteBlockModel(model, args[0], remapper);
var read = FileWriterHelper.ReadBlockModel(args[0], remapper.ToDictionary(p => p.Value, p => p.Key));

var coords = (BlockModelCoordinateSystemWithOffset)read.Coordinates;
Console.WriteLine($"rotation {coords.RadiansAroundVerticalWhenLookingDown}, sizes ({coords.XSize}, {coords.YSize}, {coords.ZSize}), offset {coords.OriginOffset}");
Console.WriteLine($"cells: {string.Join(" ", read.IndicesInQuery())}");
foreach (var dt in read.GetAllDataTypes())
{
	Console.WriteLine($"{dt.DataName.Name}:");
	if (dt is MaterialExample mat)
	{
		foreach (var cell in mat.IndicesInQuery())
			Console.WriteLine($"  {cell} {mat.GetValue(cell)}");
		Console.WriteLine($"  names: {string.Join(", ", mat.GetAllValueOptions())}");
	}
	else if (dt is StatsHavingBlockModelDataTypeTest num)
	{
		// For GSI, the cell (-3, -1, 2) holds 0, which its range reports as out, while Dip's -45
		// lies inside [-90,90].
		var range = Slide3NamesToRange.GetRangeObj(dt.DataName);
		foreach (var cell in num.IndicesInQuery())
		{
			var value = num.GetValue(cell);
			Console.WriteLine($"  {cell} {value} {(range.IsInRange(value) ? "in" : "out of")} range {range.GetRangeString()}");
		}
		// For GSI, the values 55 and 0 give min 0, mean 27.5 and max 55.
		Console.WriteLine($"  min {num.min()}, mean {num.mean()}, max {num.max()}");
	}
}
