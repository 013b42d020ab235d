// Stand-in for the outside library RFC.BlockModel, which no package registry serves. Written from
// the calls and overrides of this project's src/ only: the names, queries, data types, factory,
// statistics helper, coordinate systems, index cache and block model that src/ uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RFC.BlockModel
{
	/// <summary>
	/// A set of data type names. Subclasses hold each name in a public field built once with
	/// BuildName; names compare by reference.
	/// </summary>
	public abstract class DataTypeNameSet
	{
		public class DataTypeName
		{
			internal DataTypeName(string name)
			{
				this.Name = name;
			}

			public string Name { get; }

			public static implicit operator string(DataTypeName name)
			{
				return name?.Name;
			}

			public override string ToString()
			{
				return this.Name;
			}
		}

		protected static DataTypeName BuildName(string name)
		{
			return new DataTypeName(name);
		}

		/// <summary>
		/// The set's own name whose Name is the text, else null.
		/// </summary>
		public DataTypeName NameFromString(string text)
		{
			return this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
				.Where(f => f.FieldType == typeof(DataTypeName))
				.Select(f => (DataTypeName)f.GetValue(this))
				.FirstOrDefault(n => n != null && n.Name == text);
		}
	}

	public interface IBlockModelQuery
	{
		IEnumerable<(int, int, int)> IndicesInQuery();
		bool IsIndexInQuery(in (int, int, int) index);
	}

	public interface IValueHavingBlockModelQuery<T> : IBlockModelQuery
	{
		T GetValue(in (int, int, int) index);
		bool TryGetValue(in (int, int, int) index, out T ret);
	}

	public interface IValueIterableBlockModelQuery<T> : IValueHavingBlockModelQuery<T>
	{
		IEnumerable<T> ValuesInQuery();
	}

	public interface IContineousNumericValueHavingBlockModelQuery : IBlockModelQuery
	{
		double min();
		double mean();
		double max();
	}

	public interface IDiscreteValueHavingBlockModelQuery<T> : IValueHavingBlockModelQuery<T>
	{
		IEnumerable<T> GetAllValueOptions();
	}

	public interface IRemapableDiscreteValueHavingBlockModelQuery<T> : IDiscreteValueHavingBlockModelQuery<T>
	{
		void Remap(Func<T, T> mappingFunction);
	}

	/// <summary>
	/// One named column of a block model.
	/// </summary>
	public abstract class BlockModelDataType : IBlockModelQuery
	{
		protected BlockModelDataType(DataTypeNameSet.DataTypeName name)
		{
			this.DataName = name;
		}

		public DataTypeNameSet.DataTypeName DataName { get; }

		public abstract Tuple<(int, int, int), (int, int, int)> GetBoundingMinMax();
		public abstract IEnumerable<(int, int, int)> IndicesInQuery();
		public abstract bool IsIndexInQuery(in (int, int, int) index);

		/// <summary>
		/// Fills one data type and hands it over when it is built.
		/// </summary>
		public abstract class BlockModelDataTypeCreator
		{
			protected BlockModelDataTypeCreator(DataTypeNameSet.DataTypeName name)
			{
				this.DataName = name;
			}

			public DataTypeNameSet.DataTypeName DataName { get; }

			public abstract BlockModelDataType BuildDataType();
		}
	}

	public abstract class BlockModelDataType<T> : BlockModelDataType, IValueHavingBlockModelQuery<T>
	{
		protected BlockModelDataType(DataTypeNameSet.DataTypeName name) : base(name)
		{
		}

		public abstract T GetValue(in (int, int, int) index);
		public abstract bool TryGetValue(in (int, int, int) index, out T ret);
		protected abstract void AddData(in (int, int, int) index, in T dataIn);

		/// <summary>
		/// Subclasses set DataTypeToBuild in their constructor; values added here go to it.
		/// </summary>
		public class BlockModelDataTypeCreatorGeneric : BlockModelDataTypeCreator
		{
			public BlockModelDataTypeCreatorGeneric(DataTypeNameSet.DataTypeName name) : base(name)
			{
			}

			protected BlockModelDataType<T> DataTypeToBuild { get; set; }

			public void AddDataGeneric(T data, (int, int, int) index)
			{
				this.DataTypeToBuild.AddData(index, data);
			}

			public override BlockModelDataType BuildDataType()
			{
				return this.DataTypeToBuild;
			}
		}
	}

	public abstract class BlockModelDataTypeFactory<TNames> where TNames : DataTypeNameSet
	{
		protected BlockModelDataTypeFactory(TNames nameSet)
		{
			this.NameSet = nameSet;
		}

		public TNames NameSet { get; }

		public abstract IEnumerable<BlockModelDataType.BlockModelDataTypeCreator> GetDataTypeBuilders(IEnumerable<DataTypeNameSet.DataTypeName> names);
	}

	/// <summary>
	/// Min, mean and max of a store's values, worked out at the first call and kept. Only the
	/// case where every value counts (hasNoData false) is written, the one src/ uses.
	/// </summary>
	public class StatsCacheHelper
	{
		readonly IValueIterableBlockModelQuery<double> query;
		double minValue, meanValue, maxValue;
		bool computed;

		public StatsCacheHelper(IValueIterableBlockModelQuery<double> query, bool hasNoData)
		{
			this.query = query;
		}

		void Compute()
		{
			if (this.computed)
			{
				return;
			}
			var values = this.query.ValuesInQuery().ToList();
			this.minValue = values.Count == 0 ? double.NaN : values.Min();
			this.meanValue = values.Count == 0 ? double.NaN : values.Average();
			this.maxValue = values.Count == 0 ? double.NaN : values.Max();
			this.computed = true;
		}

		public double min()
		{
			this.Compute();
			return this.minValue;
		}

		public double mean()
		{
			this.Compute();
			return this.meanValue;
		}

		public double max()
		{
			this.Compute();
			return this.maxValue;
		}
	}

	public class BlockModelCoordinateSystem
	{
	}

	/// <summary>
	/// Rotation around the vertical axis, the cell sizes, and the origin's offset.
	/// </summary>
	public class BlockModelCoordinateSystemWithOffset : BlockModelCoordinateSystem
	{
		public BlockModelCoordinateSystemWithOffset(double radiansAroundVerticalWhenLookingDown, (double, double, double) sizes, (double, double, double) originOffset)
		{
			this.RadiansAroundVerticalWhenLookingDown = radiansAroundVerticalWhenLookingDown;
			(this.XSize, this.YSize, this.ZSize) = sizes;
			this.OriginOffset = originOffset;
		}

		public double RadiansAroundVerticalWhenLookingDown { get; }
		public double XSize { get; }
		public double YSize { get; }
		public double ZSize { get; }
		public (double, double, double) OriginOffset { get; }
	}

	/// <summary>
	/// The cells of a block model across all its data types.
	/// </summary>
	public abstract class BlockModelQueryCache : IBlockModelQuery
	{
		public abstract void InitializeToBlockModel(BlockModelNew ToUse);
		protected abstract void AddIndex(in (int, int, int) index);
		public abstract IEnumerable<(int, int, int)> IndicesInQuery();
		public abstract bool IsIndexInQuery(in (int, int, int) index);
	}

	public class BlockModelNew : IBlockModelQuery
	{
		readonly BlockModelQueryCache cache;
		readonly List<BlockModelDataType> dataTypes;

		public BlockModelNew(BlockModelCoordinateSystem coordinates, BlockModelQueryCache cache, IEnumerable<BlockModelDataType> dataTypes)
		{
			this.Coordinates = coordinates;
			this.cache = cache;
			this.dataTypes = dataTypes.ToList();
			this.cache.InitializeToBlockModel(this);
		}

		public BlockModelCoordinateSystem Coordinates { get; }

		public IEnumerable<BlockModelDataType> GetAllDataTypes()
		{
			return this.dataTypes;
		}

		public IEnumerable<(int, int, int)> IndicesInQuery()
		{
			return this.cache.IndicesInQuery();
		}

		public bool IsIndexInQuery(in (int, int, int) index)
		{
			return this.cache.IsIndexInQuery(index);
		}
	}
}
