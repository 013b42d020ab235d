/*
 * Connects a string column to the serializer's dimension handler. Reading uses the query given to
 * one constructor and writing uses the builder given to the other; each call passes Index as an
 * (i, j, k) tuple.
 */
using BlockModelSerializerManaged;
using RFC.BlockModel;

namespace Slide3BlockModel
{
	public class dimensionString : DimHandlerSimpleImplString
	{
		/// <summary>
		/// Only the field for the constructor that was used is set.
		/// </summary>
		IValueHavingBlockModelQuery<string> bm;
		BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric creator;
		public dimensionString(IValueHavingBlockModelQuery<string> bm, string dataName) : base(dataName)
		{
			this.bm = bm;
		}

		public dimensionString(BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric creator, string dataName) : base(dataName)
		{
			this.creator = creator;
		}

		public override bool GetDimGen(Index ind, out string dataOut)
		{
			return bm.TryGetValue((ind.i, ind.j, ind.k), out dataOut);
		}

		public override void SetDimGen(Index ind, string data)
		{
			this.creator.AddDataGeneric(data, (ind.i, ind.j, ind.k));
		}
	}
}
