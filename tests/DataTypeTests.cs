/*
 * Checks the column stores the Slide3 factory hands out, the value range kept for each name, and
 * name lookup by text, all in memory. Builder asks the factory for one builder and casts it to the
 * generic creator of T. T must therefore match the store the factory picks for that name: string
 * for Material, double for the numeric names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RFC.BlockModel;
using Slide3BlockModel;
using Xunit;

public class DataTypeTests
{
	readonly Slide3BlockModelDataTypeNames names = Slide3BlockModelDataTypeNamesSingleton.Instance;

	/// <summary>
	/// A name set apart from the Slide3 names; the factory still gives its name a numeric stats
	/// builder.
	/// </summary>
	class OtherNames : DataTypeNameSet
	{
		public DataTypeName Extra = BuildName("Extra");
	}

	BlockModelDataType<T>.BlockModelDataTypeCreatorGeneric Builder<T>(DataTypeNameSet.DataTypeName name)
	{
		return (BlockModelDataType<T>.BlockModelDataTypeCreatorGeneric)new Slide3BlockModelDataTypeFactory(this.names).GetDataTypeBuilders(new[] { name }).Single();
	}

	[Fact]
	public void MaterialStorePacksCellsIntoGroupsAndKeepsNames()
	{
		var builder = this.Builder<string>(this.names.Material);
		builder.AddDataGeneric("A", (-4, 0, 0));
		builder.AddDataGeneric("B", (-2, 0, 0));
		builder.AddDataGeneric("A", (-3, 0, 0));
		builder.AddDataGeneric("C", (1, 0, 0));
		builder.AddDataGeneric("B", (-1, 0, 0));
		var material = Assert.IsType<MaterialExample>(builder.BuildDataType());

		// Each name is listed once, though A and B were each added twice.
		Assert.Equal(new[] { "A", "B", "C" }, material.GetAllValueOptions());
		// -4 and -3 share the first group; -2 and -1 fill the next one.
		Assert.Equal(new[] { -4, -3, -2, -1, 1 }, material.IndicesInQuery().Select(c => c.Item1));
		// Cells come back ordered along x, not in the order they were added, and each value
		// follows its cell.
		Assert.Equal(new[] { "A", "A", "B", "B", "C" }, material.IndicesInQuery().Select(c => material.GetValue(c)));
		Assert.True(material.IsIndexInQuery((-1, 0, 0)));
		Assert.False(material.TryGetValue((0, 0, 0), out var empty));
		Assert.Null(empty);
		Assert.False(material.IsIndexInQuery((9, 9, 9)));
		// Here a missing cell makes GetValue throw InvalidOperationException, while the numeric
		// store throws KeyNotFoundException.
		Assert.Throws<InvalidOperationException>(() => material.GetValue((0, 0, 0)));
		Assert.Equal(Tuple.Create((-4, 0, 0), (1, 0, 0)), material.GetBoundingMinMax());

		// Remap rewrites every cell holding A, including both cells of the shared group.
		material.Remap(s => s == "A" ? "Z" : s);
		Assert.Equal("Z", material.GetValue((-3, 0, 0)));
		Assert.Equal("Z", material.GetValue((-4, 0, 0)));
		Assert.Equal("B", material.GetValue((-2, 0, 0)));
	}

	[Fact]
	public void NumericStoreGivesValuesStatisticsAndBounds()
	{
		var builder = this.Builder<double>(this.names.Cohesion);
		builder.AddDataGeneric(2, (0, -5, 1));
		builder.AddDataGeneric(4, (3, 2, 1));
		builder.AddDataGeneric(9, (1, 0, 7));
		var store = Assert.IsType<StatsHavingBlockModelDataTypeTest>(builder.BuildDataType());

		// The mean of 2, 4 and 9 is 15 / 3 = 5.
		Assert.Equal((2.0, 5.0, 9.0), (store.min(), store.mean(), store.max()));
		Assert.Equal(4, store.GetValue((3, 2, 1)));
		// Each axis is bounded on its own (x 0 to 3, y -5 to 2, z 1 to 7), so the max corner (3,
		// 2, 7) is not a stored cell.
		Assert.Equal(Tuple.Create((0, -5, 1), (3, 2, 7)), store.GetBoundingMinMax());
		Assert.False(store.TryGetValue((0, 0, 0), out _));
		Assert.Throws<KeyNotFoundException>(() => store.GetValue((0, 0, 0)));
	}

	[Fact]
	public void RangesCheckEachBoundAsInclusiveOrExclusive()
	{
		// GSI shuts out 0 but keeps 100, Dip keeps -90, and Phi shuts out 90. Material has no
		// range, so it gets null.
		var gsi = Slide3NamesToRange.GetRangeObj(this.names.GSI);
		Assert.False(gsi.IsInRange(0));
		Assert.True(gsi.IsInRange(100));
		Assert.False(gsi.IsInRange(100.5));
		var dip = Slide3NamesToRange.GetRangeObj(this.names.Dip);
		Assert.True(dip.IsInRange(-90));
		Assert.False(dip.IsInRange(-91));
		Assert.False(Slide3NamesToRange.GetRangeObj(this.names.Phi).IsInRange(90));
		Assert.Equal("[-90,90]", dip.GetRangeString());
		Assert.Equal("(0,inf)", Slide3NamesToRange.GetRangeObj(this.names.UCS).GetRangeString());
		Assert.Null(Slide3NamesToRange.GetRangeObj(this.names.Material));
	}

	[Fact]
	public void NamesResolveAndFactoryPicksStoreByName()
	{
		// Lookup goes by the display text and returns the very same name object, since names
		// compare by reference.
		Assert.Same(this.names.Phi, this.names.NameFromString("Friction Angle"));
		Assert.Null(this.names.NameFromString("Unknown"));

		var factory = new Slide3BlockModelDataTypeFactory(this.names);
		Assert.IsType<MaterialExample.creator>(Assert.Single(factory.GetDataTypeBuilders(new[] { this.names.Material })));
		var others = factory.GetDataTypeBuilders(new[] { this.names.GSI, new OtherNames().Extra }).ToList();
		Assert.Equal(2, others.Count);
		Assert.All(others, b => Assert.IsType<StatsHavingBlockModelDataTypeTest.BlockModelDataTypeTestBuilderStats>(b));
	}
}
