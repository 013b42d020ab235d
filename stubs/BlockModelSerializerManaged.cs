// Stand-in for the outside library BlockModelSerializerManaged, which no package registry serves.
// Written from the calls and overrides of this project's src/ only. Its file format is its own:
// one JSON document (meta, coordinates, a header entry per column, then the cells with one value
// per column, null where a column has none), through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BlockModelSerializerManaged.JSONParsable;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BlockModelSerializerManaged
{
	public class Index
	{
		public Index(int i, int j, int k)
		{
			this.i = i;
			this.j = j;
			this.k = k;
		}

		public int i;
		public int j;
		public int k;
	}

	/// <summary>
	/// One column of the file, under its data name.
	/// </summary>
	public abstract class DimHandler
	{
		protected DimHandler(string dataName)
		{
			this.DataName = dataName;
		}

		internal string DataName { get; }

		/// <summary>
		/// The text kept in the column's header entry.
		/// </summary>
		internal virtual string Arbitrary => "null";

		internal abstract JToken GetToken(Index ind);
		internal abstract void SetToken(Index ind, JToken token);
	}

	public abstract class DimHandlerSimpleImpl<T> : DimHandler
	{
		protected DimHandlerSimpleImpl(string dataName) : base(dataName)
		{
		}

		public abstract bool GetDimGen(Index ind, out T dataOut);
		public abstract void SetDimGen(Index ind, T data);

		internal override JToken GetToken(Index ind)
		{
			return this.GetDimGen(ind, out T data) ? new JValue((object)data) : null;
		}

		internal override void SetToken(Index ind, JToken token)
		{
			this.SetDimGen(ind, token.ToObject<T>());
		}
	}

	public abstract class DimHandlerSimpleImplDouble : DimHandlerSimpleImpl<double>
	{
		protected DimHandlerSimpleImplDouble(string dataName) : base(dataName)
		{
		}
	}

	public abstract class DimHandlerSimpleImplInt : DimHandlerSimpleImpl<int>
	{
		protected DimHandlerSimpleImplInt(string dataName) : base(dataName)
		{
		}
	}

	public abstract class DimHandlerSimpleImplString : DimHandlerSimpleImpl<string>
	{
		protected DimHandlerSimpleImplString(string dataName) : base(dataName)
		{
		}
	}

	/// <summary>
	/// Int16 codes in the cells; the two tables that turn them into text go in the header.
	/// </summary>
	public abstract class DimHandlerSimpleImplInt16WithStringMap : DimHandlerSimpleImpl<short>
	{
		readonly List<string> indexToString;
		readonly Dictionary<string, short> stringToIndex;

		protected DimHandlerSimpleImplInt16WithStringMap(List<string> indexToString, Dictionary<string, short> stringToIndex, string dataName) : base(dataName)
		{
			this.indexToString = indexToString;
			this.stringToIndex = stringToIndex;
		}

		internal override string Arbitrary => new JObject
		{
			["stringToInt"] = JObject.FromObject(this.stringToIndex),
			["intToString"] = JArray.FromObject(this.indexToString),
		}.ToString(Formatting.None);
	}

	/// <summary>
	/// The cells to write: while TestNextIndex() is true, GetNextIndex() gives the next one.
	/// </summary>
	public abstract class BlockModelGlobalIndexSetMan
	{
		public abstract Index GetNextIndex();
		public abstract bool TestNextIndex();
	}

	/// <summary>
	/// Gives the handlers that take the columns named in a file's header.
	/// </summary>
	public abstract class BlockModelFileReaderDispatcher
	{
		public abstract List<DimHandler> dispatchHandlers(BlockModelHeader bmHeader);
	}

	class BlockModelFile
	{
		public BlockTypeMeta meta;
		public BlockModelCoordinateSystem coordinates;
		public BlockModelHeader header;
		public List<BlockModelCell> cells = new List<BlockModelCell>();
	}

	class BlockModelCell
	{
		public int i;
		public int j;
		public int k;
		public List<JToken> values;
	}

	public class BlockModelFileWriter
	{
		readonly BlockTypeMeta meta;
		readonly BlockModelCoordinateSystem coordinates;
		readonly BlockModelGlobalIndexSetMan indices;
		readonly List<DimHandler> dims;

		public BlockModelFileWriter(BlockTypeMeta meta, BlockModelCoordinateSystem coordinates, BlockModelGlobalIndexSetMan indices, List<DimHandler> dims)
		{
			this.meta = meta;
			this.coordinates = coordinates;
			this.indices = indices;
			this.dims = dims;
		}

		public void WriteFile(string fileName)
		{
			var file = new BlockModelFile
			{
				meta = this.meta,
				coordinates = this.coordinates,
				header = new BlockModelHeader
				{
					dimensions = this.dims.Select(d => new BlockModelDimension
					{
						dimensionMeta = new DimensionMeta { dataTypeName = d.DataName },
						arbitraty = d.Arbitrary,
					}).ToList(),
				},
			};
			while (this.indices.TestNextIndex())
			{
				var ind = this.indices.GetNextIndex();
				file.cells.Add(new BlockModelCell { i = ind.i, j = ind.j, k = ind.k, values = this.dims.Select(d => d.GetToken(ind)).ToList() });
			}
			File.WriteAllText(fileName, JsonConvert.SerializeObject(file, Formatting.Indented));
		}
	}

	public class BlockModelFileReader
	{
		readonly BlockModelFile file;

		public BlockModelFileReader(string fileName)
		{
			this.file = JsonConvert.DeserializeObject<BlockModelFile>(File.ReadAllText(fileName));
		}

		public BlockTypeMeta ReadMeta()
		{
			return this.file.meta;
		}

		public BlockModelCoordinateSystem ReadCoordinates()
		{
			return this.file.coordinates;
		}

		/// <summary>
		/// Hands each stored value to the handler of its column; a column with no handler is
		/// skipped.
		/// </summary>
		public void ReadFile(BlockModelFileReaderDispatcher dispatcher)
		{
			var handlers = dispatcher.dispatchHandlers(this.file.header);
			var columns = this.file.header.dimensions
				.Select(d => handlers.FirstOrDefault(h => h.DataName == d.dimensionMeta.dataTypeName))
				.ToList();
			foreach (var cell in this.file.cells)
			{
				var ind = new Index(cell.i, cell.j, cell.k);
				for (int c = 0; c < columns.Count; c++)
				{
					if (columns[c] != null && cell.values[c] != null && cell.values[c].Type != JTokenType.Null)
					{
						columns[c].SetToken(ind, cell.values[c]);
					}
				}
			}
		}
	}
}

namespace BlockModelSerializerManaged.JSONParsable
{
	public class BlockTypeMeta
	{
		public int version;
		public string type;
	}

	public class BlockModelCoordinateSystem
	{
		public BlockTypeMeta coordSystemMeta;
		public double rotation;
		public double xScale;
		public double yScale;
		public double zScale;
		public double xOffset;
		public double yOffset;
		public double zOffset;
	}

	public class BlockModelHeader
	{
		public List<BlockModelDimension> dimensions;
	}

	public class BlockModelDimension
	{
		public DimensionMeta dimensionMeta;
		public string arbitraty;
	}

	public class DimensionMeta
	{
		public string dataTypeName;
	}
}
