/*
 * Keeps one value per block index (i, j, k) in a dictionary and answers the block model queries
 * from it: lookups, membership, the list of filled indices, the list of values and a bounding box.
 * The constructors are protected, so instances come only from the nested builders, which create
 * one and hand it over as DataTypeToBuild. The second class fixes the value type to double and
 * answers max, mean and min through a StatsCacheHelper built over the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RFC.BlockModel;

namespace Slide3BlockModel
{
	public class BlockModelDataTypeTest<T> : BlockModelDataType<T>, IValueIterableBlockModelQuery<T>
	{
		/// <summary>
		/// Keyed by the block index; writing to an index that already holds a value replaces it.
		/// </summary>
		private readonly Dictionary<(int, int, int), T> dataStore;
		Tuple<(int, int, int), (int, int, int)> minMax;

		protected BlockModelDataTypeTest(DataTypeNameSet.DataTypeName name) : base(name)
		{
			this.dataStore = new Dictionary<(int, int, int), T>();
		}

		public override Tuple<(int, int, int), (int, int, int)> GetBoundingMinMax()
		{
			// The bounds are worked out on the first call and the same tuple is returned
			// afterwards. With an empty store the minimum stays at int.MaxValue and the maximum at
			// int.MinValue on every axis.
			if (minMax == null)
			{
				int minX = int.MaxValue;
				int minY = int.MaxValue;
				int minZ = int.MaxValue;

				int maxX = int.MinValue;
				int maxY = int.MinValue;
				int maxZ = int.MinValue;

				foreach (var item in this.dataStore.Keys)
				{
					minX = Math.Min(minX, item.Item1);
					minY = Math.Min(minY, item.Item2);
					minZ = Math.Min(minZ, item.Item3);


					maxX = Math.Max(maxX, item.Item1);
					maxY = Math.Max(maxY, item.Item2);
					maxZ = Math.Max(maxZ, item.Item3);
				}

				this.minMax = Tuple.Create((minX, minY, minZ), (maxX, maxY, maxZ));
			}

			return this.minMax; 
		}
		public override T GetValue(in (int, int, int) index)
		{
			// The dictionary indexer throws KeyNotFoundException for an index with no value;
			// TryGetValue is the non-throwing lookup.
			return this.dataStore[index];
		}
		public override IEnumerable<(int, int, int)> IndicesInQuery()
		{
			return this.dataStore.Keys;
		}
		public override bool IsIndexInQuery(in (int, int, int) index)
		{
			return this.dataStore.ContainsKey(index);
		}
		public override bool TryGetValue(in (int, int, int) index, out T ret)
		{
			return this.dataStore.TryGetValue(index, out ret);
		}

		protected override void AddData(in (int, int, int) index, in T dataIn)
		{
			this.dataStore[index] = dataIn;
		}

		public IEnumerable<T> ValuesInQuery()
		{
			return this.dataStore.Values;
		}

		public class BlockModelDataTypeTestBuilder : BlockModelDataTypeCreatorGeneric
		{
			public BlockModelDataTypeTestBuilder(DataTypeNameSet.DataTypeName name) : base(name)
			{
				// The builder can reach the protected constructor because it is nested inside the
				// class.
				this.DataTypeToBuild = new BlockModelDataTypeTest<T>(DataName);
			}
		}
	}

	public class StatsHavingBlockModelDataTypeTest : BlockModelDataTypeTest<double>, IContineousNumericValueHavingBlockModelQuery
	{
		private readonly StatsCacheHelper stats;

		protected StatsHavingBlockModelDataTypeTest(DataTypeNameSet.DataTypeName name) : base(name)
		{
			// max, mean and min below all delegate to this helper, which receives this instance as
			// its source.
			stats = new StatsCacheHelper(this, hasNoData: false);
		}

		public double max()
		{
			return this.stats.max();
		}

		public double mean()
		{
			return this.stats.mean();
		}

		public double min()
		{
			return this.stats.min();
		}

		public class BlockModelDataTypeTestBuilderStats : BlockModelDataTypeCreatorGeneric
		{
			public BlockModelDataTypeTestBuilderStats(DataTypeNameSet.DataTypeName name) : base(name)
			{
				this.DataTypeToBuild = new StatsHavingBlockModelDataTypeTest(DataName);
			}
		}
	}
}
