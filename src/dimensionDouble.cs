/*
 * Connects a double column to the serializer's dimension handler. One constructor takes a query
 * for reading and the other a builder for writing. GetDimGen reads through the query and SetDimGen
 * writes through the builder, each passing Index as an (i, j, k) tuple.
 */
using BlockModelSerializerManaged;
using RFC.BlockModel;


namespace Slide3BlockModel
{
	public class dimensionDouble : DimHandlerSimpleImplDouble
	{
		/// <summary>
		/// Only one of these two fields is set, depending on which constructor was used.
		/// </summary>
		IValueHavingBlockModelQuery<double> bm;
		BlockModelDataType<double>.BlockModelDataTypeCreatorGeneric creator;
		public dimensionDouble(IValueHavingBlockModelQuery<double> bm, string dataName) : base(dataName)
		{
			this.bm = bm;
		}

		public dimensionDouble(BlockModelDataType<double>.BlockModelDataTypeCreatorGeneric creator, string dataName) : base(dataName)
		{
			this.creator = creator;
		}

		public override bool GetDimGen(Index ind, out double dataOut)
		{
			return bm.TryGetValue((ind.i, ind.j, ind.k), out dataOut);
		}

		public override void SetDimGen(Index ind, double data)
		{
			this.creator.AddDataGeneric(data, (ind.i, ind.j, ind.k));
		}
	}
}
