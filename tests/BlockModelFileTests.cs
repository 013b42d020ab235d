/*
 * Writes a model through FileWriterHelper to a temporary file and checks what ReadBlockModel gives
 * back: cells, coordinates and values per column. It also covers a material header of null, an
 * unknown column, and a material with no code. Each test builds the same model, and the second
 * test edits the written JSON before reading it. xUnit makes a new instance for each test, so each
 * test gets its own file, deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using RFC.BlockModel;
using Slide3BlockModel;
using Xunit;

public class BlockModelFileTests : IDisposable
{
	readonly string fileName = Path.GetTempFileName();
	readonly Slide3BlockModelDataTypeNames names = Slide3BlockModelDataTypeNamesSingleton.Instance;
	/// <summary>
	/// The codes need not run from zero and -1 belongs to no cell; the second test's read table
	/// uses the same codes -1, 0 and 2.
	/// </summary>
	readonly Dictionary<string, short> remapper = new Dictionary<string, short> { { "Granite", 0 }, { "Unused", -1 }, { "Shale", 2 } };

	public void Dispose()
	{
		File.Delete(this.fileName);
	}

	/// <summary>
	/// Material and GSI from the factory, UCS as ints; (-3, -1, 2) is negative, (4, 1, 1) is held
	/// by GSI alone.
	/// </summary>
	BlockModelNew BuildModel(string shaleName = "Shale")
	{
		var builders = new Slide3BlockModelDataTypeFactory(this.names).GetDataTypeBuilders(new[] { this.names.Material, this.names.GSI }).ToList();
		var material = (BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric)builders[0];
		var gsi = (BlockModelDataType<double>.BlockModelDataTypeCreatorGeneric)builders[1];
		// UCS comes from a test builder of ints, yet it reads back as a numeric stats column
		// holding 7.
		var ucs = new BlockModelDataTypeTest<int>.BlockModelDataTypeTestBuilder(this.names.UCS);
		material.AddDataGeneric("Granite", (0, 0, 0));
		material.AddDataGeneric(shaleName, (-3, -1, 2));
		gsi.AddDataGeneric(55.5, (0, 0, 0));
		gsi.AddDataGeneric(20, (4, 1, 1));
		ucs.AddDataGeneric(7, (-3, -1, 2));
		return new BlockModelNew(
			new BlockModelCoordinateSystemWithOffset(0.25, (10, 20, 5), (100, 200, -30)),
			new HashBasedIndexer(),
			builders.Append(ucs).Select(b => b.BuildDataType()));
	}

	static T Column<T>(BlockModelNew model, string name)
	{
		return model.GetAllDataTypes().Where(d => d.DataName.Name == name).OfType<T>().Single();
	}

	[Fact]
	public void WrittenModelReadsBackWithItsCellsValuesAndCoordinates()
	{
		FileWriterHelper.WriteBlockModel(this.BuildModel(), this.fileName, this.remapper);
		// With an empty code table the names still come back, so the reader takes them from the
		// tables stored in the Material header.
		var read = FileWriterHelper.ReadBlockModel(this.fileName, new Dictionary<short, string>());

		// Both sides are ordered, so only the set of cells is checked, not the order the reader
		// gives them in.
		Assert.Equal(new[] { (0, 0, 0), (-3, -1, 2), (4, 1, 1) }.OrderBy(c => c), read.IndicesInQuery().OrderBy(c => c));
		var coords = Assert.IsType<BlockModelCoordinateSystemWithOffset>(read.Coordinates);
		Assert.Equal((0.25, 10.0, 20.0, 5.0, (100.0, 200.0, -30.0)), (coords.RadiansAroundVerticalWhenLookingDown, coords.XSize, coords.YSize, coords.ZSize, coords.OriginOffset));
		var material = Column<MaterialExample>(read, "Material");
		Assert.Equal("Granite", material.GetValue((0, 0, 0)));
		Assert.Equal("Shale", material.GetValue((-3, -1, 2)));
		// A cell that a column holds no value for is written as null and stays absent after
		// reading.
		Assert.False(material.IsIndexInQuery((4, 1, 1)));
		var gsi = Column<StatsHavingBlockModelDataTypeTest>(read, "GSI");
		Assert.Equal(new[] { 55.5, 20 }, new[] { gsi.GetValue((0, 0, 0)), gsi.GetValue((4, 1, 1)) });
		Assert.False(gsi.IsIndexInQuery((-3, -1, 2)));
		var ucs = Column<StatsHavingBlockModelDataTypeTest>(read, "UCS");
		Assert.Equal(7, ucs.GetValue((-3, -1, 2)));
		Assert.Single(ucs.IndicesInQuery());
	}

	[Fact]
	public void MaterialHeaderOfNullTakesNamesFromMatMapAndUnknownColumnIsSkipped()
	{
		FileWriterHelper.WriteBlockModel(this.BuildModel(), this.fileName, this.remapper);
		var file = JObject.Parse(File.ReadAllText(this.fileName));
		var dimensions = file["header"]["dimensions"];
		// Replacing the header's name tables with "null" makes the reader fall back to the code
		// table passed in.
		dimensions.Single(d => (string)d["dimensionMeta"]["dataTypeName"] == "Material")["arbitraty"] = "null";
		dimensions.Single(d => (string)d["dimensionMeta"]["dataTypeName"] == "UCS")["dimensionMeta"]["dataTypeName"] = "Unknown";
		File.WriteAllText(this.fileName, file.ToString());

		// Codes 0 and 2 in the cells now turn into Basalt and Clay, not the names that were
		// written.
		var read = FileWriterHelper.ReadBlockModel(this.fileName, new Dictionary<short, string> { { -1, "None" }, { 0, "Basalt" }, { 2, "Clay" } });

		Assert.Equal(new[] { "Material", "GSI" }, read.GetAllDataTypes().Select(d => d.DataName.Name));
		var material = Column<MaterialExample>(read, "Material");
		Assert.Equal("Basalt", material.GetValue((0, 0, 0)));
		Assert.Equal("Clay", material.GetValue((-3, -1, 2)));
	}

	[Fact]
	public void WritingMaterialMissingFromRemapperThrows()
	{
		// "Marble" has no code in the table.
		Assert.Throws<KeyNotFoundException>(() => FileWriterHelper.WriteBlockModel(this.BuildModel("Marble"), this.fileName, this.remapper));
	}
}
