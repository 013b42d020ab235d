/*
 * Gives the set of block indices held by any data type of a block model. The first data type
 * serves as the main query, and a hash set holds only the indices that other data types fill and
 * the main query lacks. Indices given to AddIndex are added to the same set.
 */
using RFC.BlockModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Slide3BlockModel
{
	public class HashBasedIndexer : BlockModelQueryCache
	{
		readonly HashSet<(int, int, int)> indices = new HashSet<(int, int, int)>();
		BlockModelDataType mainQuery;

		public override void InitializeToBlockModel(BlockModelNew ToUse)
		{
			this.mainQuery = ToUse.GetAllDataTypes().FirstOrDefault();

			if (this.mainQuery == null)
			{
				// With no data types the main query stays null, and the two query methods below
				// fall back to the hash set alone.
				return;
			}

			foreach (var query in ToUse.GetAllDataTypes())
			{
				if (query == this.mainQuery)
				{
					continue;
				}

				foreach (var ind in query.IndicesInQuery())
				{
					// Indices the main query already holds are skipped, so IndicesInQuery does not
					// list them twice when it joins the two sources.
					if (!this.mainQuery.IsIndexInQuery(ind))
					{
						this.indices.Add(ind);
					}
				}
			}


		}


		protected override void AddIndex(in (int, int, int) index)
		{
			this.indices.Add(index);
		}

		public override IEnumerable<(int, int, int)> IndicesInQuery()
		{
			return (this.mainQuery?.IndicesInQuery() ?? Enumerable.Empty<(int, int, int)>()).Concat(this.indices);
		}

		public override bool IsIndexInQuery(in (int, int, int) index)
		{
			return (this.mainQuery?.IsIndexInQuery(index) ?? false) || this.indices.Contains(index);
		}
	}
}
