/*
 * Turns a file header into dimension handlers. It collects the data type names the singleton
 * recognises, builds the material code tables either from the header's JSON or from the material
 * map given to the constructor, and asks the factory for a builder for each name. Each builder is
 * then wrapped in a handler chosen by its value type. The builders are kept in Builders so the
 * caller can reach them once the file has been read.
 */
using BlockModelSerializerManaged;
using RFC.BlockModel;
using System.Collections.Generic;
using System.Linq;
using BlockModelSerializerManaged.JSONParsable;
using static RFC.BlockModel.BlockModelDataType;

namespace Slide3BlockModel
{
	public class FileReaderDispatcher : BlockModelFileReaderDispatcher
	{
		private readonly Slide3BlockModelDataTypeFactory dataTypeFactory;
		private readonly Dictionary<short, string> matMap;

		public FileReaderDispatcher(Slide3BlockModelDataTypeFactory dataTypeFactory, Dictionary<short, string> matMap)
		{
			this.dataTypeFactory = dataTypeFactory;
			this.matMap = matMap;
		}

		/// <summary>
		/// Stays null until dispatchHandlers has run.
		/// </summary>
		List<BlockModelDataTypeCreator> builders;

		public List<BlockModelDataTypeCreator> Builders => builders;

		public override List<DimHandler> dispatchHandlers(BlockModelHeader bmHeader)
		{
			List<DataTypeNameSet.DataTypeName> dataTypes = new List<DataTypeNameSet.DataTypeName>();

			var stringToInt = new Dictionary<string, short>();
			var intToString = new List<string>();

			foreach (var header in bmHeader.dimensions)
			{
				// Names the singleton does not recognise come back null and are not added.
				var parsed = Slide3BlockModelDataTypeNamesSingleton.Instance.NameFromString(header.dimensionMeta.dataTypeName);
				if(parsed != null)
				{
					dataTypes.Add(parsed);

				}
				if (parsed == Slide3BlockModelDataTypeNamesSingleton.Instance.Material)
				{
					// The header text is compared with the literal string "null". Otherwise it
					// must hold JSON with stringToInt and intToString fields. If more than one
					// header is Material, the last one's tables are used.
					if (header.arbitraty != "null")
					{
						var o = Newtonsoft.Json.Linq.JObject.Parse(header.arbitraty);
						stringToInt = o["stringToInt"].ToObject<Dictionary<string, short>>();
						intToString = o["intToString"].ToObject<List<string>>();
					}
					else
					{
						// The list is sized by the map's count, and negative keys are left out.
						// For {0:"a", 2:"b", -1:"x"} this gives ["a", null, "b"]. A key at or
						// above the count throws ArgumentOutOfRangeException from the list
						// indexer.
						intToString = new List<string>(new string[this.matMap.Count]);
						foreach(var m in this.matMap)
						{
							if(m.Key >= 0)
							{
								intToString[m.Key] = m.Value;
								stringToInt[m.Value] = m.Key;
							}
						}
						// Drops the trailing slots that no non-negative key filled; an unfilled slot
						// before the last name stays, so each name keeps its key as its index.
						intToString = intToString.Take(intToString.FindLastIndex(s => s != null) + 1).ToList();
					}
				}
			}
			
			this.builders = this.dataTypeFactory.GetDataTypeBuilders(dataTypes).ToList();

			var ret = new List<DimHandler>();
			foreach(var dim in this.builders)
			{
				// Only the Material string column gets the code-remapping handler with the tables.
				// A builder of a value type other than string, int or double gets no handler.
				if (dim is BlockModelDataType<string>.BlockModelDataTypeCreatorGeneric asStr)
				{
					if(dim.DataName == Slide3BlockModelDataTypeNamesSingleton.Instance.Material)
					{
						ret.Add(new dimensionInt16StringRemapped(asStr, intToString, stringToInt, dim.DataName.Name));
					}
					else
					{
						ret.Add(new dimensionString(asStr, dim.DataName.Name));
					}
				}
				else if(dim is BlockModelDataType<int>.BlockModelDataTypeCreatorGeneric asInt)
				{
					ret.Add(new dimensionInt(asInt, dim.DataName.Name));
				}
				else if (dim is BlockModelDataType<double>.BlockModelDataTypeCreatorGeneric asDouble)
				{
					ret.Add(new dimensionDouble(asDouble, dim.DataName.Name));
				}

			}
			return ret;
		}
	}
}
