/*
 * Connects an int column to the serializer's dimension handler. The query-based constructor
 * supports GetDimGen, and the builder-based one supports SetDimGen; each turns Index into an (i,
 * j, k) tuple.
 */
using BlockModelSerializerManaged;
using RFC.BlockModel;

namespace Slide3BlockModel
{
	public class dimensionInt : DimHandlerSimpleImplInt
	{
		/// <summary>
		/// Each instance fills only one of these two fields, so it supports only one direction.
		/// </summary>
		IValueHavingBlockModelQuery<int> bm;
		BlockModelDataType<int>.BlockModelDataTypeCreatorGeneric creator;
		public dimensionInt(IValueHavingBlockModelQuery<int> bm, string dataName) : base(dataName)
		{
			this.bm = bm;
		}

		public dimensionInt(BlockModelDataType<int>.BlockModelDataTypeCreatorGeneric creator, string dataName) : base(dataName)
		{
			this.creator = creator;
		}

		public override bool GetDimGen(Index ind, out int dataOut)
		{
			return bm.TryGetValue((ind.i, ind.j, ind.k), out dataOut);
		}

		public override void SetDimGen(Index ind, int data)
		{
			this.creator.AddDataGeneric(data, (ind.i, ind.j, ind.k));
		}
	}
}
