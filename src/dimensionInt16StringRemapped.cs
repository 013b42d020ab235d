/*
 * Exposes a string material column to the serializer as short codes. It uses the same list and
 * dictionary objects it passes to the base handler. Reading turns a name into its code through the
 * dictionary, and writing turns a code back into a name through the list before adding it to the
 * builder.
 */
using BlockModelSerializerManaged;
using RFC.BlockModel;
using System;
using System.Collections.Generic;

namespace Slide3BlockModel
{
	public class dimensionInt16StringRemapped : DimHandlerSimpleImplInt16WithStringMap
	{
		IValueHavingBlockModelQuery<string> bm;
		Dictionary<string, short> materialIDToInd;
		List<string> intToMaterialID;
		BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric creator;
		public dimensionInt16StringRemapped(IValueHavingBlockModelQuery<string> bm, List<string> indexToString, Dictionary<string, short> stringToIndex, string dataName) : base(indexToString, stringToIndex, dataName)
		{
			this.bm = bm;
			this.materialIDToInd = stringToIndex;
			this.intToMaterialID = indexToString;
		}

		public dimensionInt16StringRemapped(BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric creator, List<string> indexToString, Dictionary<string, short> stringToIndex, string dataName) : base(indexToString, stringToIndex, dataName)
		{
			this.creator = creator;
			this.intToMaterialID = indexToString;
			this.materialIDToInd = stringToIndex;
		}

		public override bool GetDimGen(Index ind, out short dataOut)
		{
			// When a name is found, the dictionary lookup throws KeyNotFoundException if that name
			// has no code. An empty block yields 0 and false.
			var ret = bm.TryGetValue((ind.i, ind.j, ind.k), out string materialID);
			dataOut = ret ? this.materialIDToInd[materialID] : default(short);
			return ret;
		}

		public override void SetDimGen(Index ind, short data)
		{
			// The short code is used as a list position, so the code for the first entry is 0.
			this.creator.AddDataGeneric(this.intToMaterialID[data], (ind.i, ind.j, ind.k));
		}
	}
}
