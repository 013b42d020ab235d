/*
 * Hands out the indices of a query one at a time as Index values. After the first call to
 * TestNextIndex, GetNextIndex stops advancing and only reads the current index, so each index is
 * then reached by TestNextIndex followed by GetNextIndex.
 */
using BlockModelSerializerManaged;
using RFC.BlockModel;
using System;
using System.Collections.Generic;

namespace Slide3BlockModel
{
	public class IndexManager : BlockModelGlobalIndexSetMan
	{
		public IndexManager(IBlockModelQuery queryToUse)
		{
			this.enumerator = queryToUse.IndicesInQuery().GetEnumerator();
		}
		IEnumerator<(int, int, int)> enumerator;

		bool HasTestMovedIterator = false;
		public override Index GetNextIndex()
		{
			// Until TestNextIndex has run, each GetNextIndex call advances the enumerator itself.
			if (!HasTestMovedIterator)
			{
				enumerator.MoveNext();
			}
			var inds = enumerator.Current;
			return new Index(inds.Item1, inds.Item2, inds.Item3);
		}

		public override bool TestNextIndex()
		{
			this.HasTestMovedIterator = true;
			return enumerator.MoveNext();
		}
	}
}
