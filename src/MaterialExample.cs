/*
 * Stores a material name for each block. Cells are packed in groups of 2×2×2, keyed by their
 * floor-halved index, and each cell in a group holds a byte code. Names get codes 0, 1, 2 and so
 * on in the order they are first added. A strings list maps each code back to its name, and the
 * byte 255 marks an empty cell. Every read halves the index the same way to find its group, then
 * uses the parity of each coordinate to pick the cell within it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RFC.BlockModel;

namespace Slide3BlockModel
{
	public class MaterialExample : BlockModelDataType<string>, IDiscreteValueHavingBlockModelQuery<string>, IRemapableDiscreteValueHavingBlockModelQuery<string>
	{
		/// <summary>
		/// Holds the eight cells of one 2×2×2 group. The digits in each field name give the parity
		/// of i, j and k for that cell.
		/// </summary>
		private class InternalBlock
		{
			/// <summary>
			/// All eight cells start out empty, so a newly created group holds only the cells later
			/// written to it.
			/// </summary>
			const byte NoDataData = 255;
			public byte i0j0k0 = NoDataData;
			public byte i0j0k1 = NoDataData;

			public byte i0j1k0 = NoDataData;
			public byte i0j1k1 = NoDataData;

			public byte i1j0k0 = NoDataData;
			public byte i1j0k1 = NoDataData;

			public byte i1j1k0 = NoDataData;
			public byte i1j1k1 = NoDataData;

			/// <summary>
			/// Turns a group key back into the full indices of its filled cells. For the key (1,
			/// -1, 0) the base is (2, -2, 0), and a filled i1j0k1 cell yields (3, -2, 1).
			/// </summary>
			public IEnumerable<(int, int, int)> indsFromSquashedInd((int, int, int) squashedInd)
			{
				var unsquashed = (squashedInd.Item1 * 2, squashedInd.Item2 * 2, squashedInd.Item3 * 2);

				if (i0j0k0 != NoDataData)
				{
					yield return (unsquashed.Item1 + 0, unsquashed.Item2 + 0, unsquashed.Item3 + 0);
				}
				if (i0j0k1 != NoDataData)
				{
					yield return (unsquashed.Item1 + 0, unsquashed.Item2 + 0, unsquashed.Item3 + 1);
				}

				if (i0j1k0 != NoDataData)
				{
					yield return (unsquashed.Item1 + 0, unsquashed.Item2 + 1, unsquashed.Item3 + 0);
				}
				if (i0j1k1 != NoDataData)
				{
					yield return (unsquashed.Item1 + 0, unsquashed.Item2 + 1, unsquashed.Item3 + 1);
				}

				if (i1j0k0 != NoDataData)
				{
					yield return (unsquashed.Item1 + 1, unsquashed.Item2 + 0, unsquashed.Item3 + 0);
				}
				if (i1j0k1 != NoDataData)
				{
					yield return (unsquashed.Item1 + 1, unsquashed.Item2 + 0, unsquashed.Item3 + 1);
				}

				if (i1j1k0 != NoDataData)
				{
					yield return (unsquashed.Item1 + 1, unsquashed.Item2 + 1, unsquashed.Item3 + 0);
				}
				if (i1j1k1 != NoDataData)
				{
					yield return (unsquashed.Item1 + 1, unsquashed.Item2 + 1, unsquashed.Item3 + 1);
				}
			}

			/// <summary>
			/// Always gives 0 or 1, negatives included. C#'s % keeps the sign, so -3 % 2 is -1, and
			/// (-1 + 2) % 2 gives 1.
			/// </summary>
			int mod2(int x)
			{
				return ((x % 2) + 2) % 2;
			}
			/// <summary>
			/// Uses only the parity of the index and does not check that the index lies in this
			/// group, so the caller must first find the group by its halved key. An empty cell
			/// returns false and sets data to 255.
			/// </summary>
			public bool Get(in (int, int, int) ind, out byte data)
			{
				var i = mod2(ind.Item1);
				var j = mod2(ind.Item2);
				var k = mod2(ind.Item3);

				if (i == 0 && j == 0 && k == 0)
				{
					data = this.i0j0k0;
					return data != NoDataData;
				}
				else if (i == 0 && j == 0 && k == 1)
				{
					data = this.i0j0k1;
					return data != NoDataData;
				}
				else if (i == 0 && j == 1 && k == 0)
				{
					data = this.i0j1k0;
					return data != NoDataData;
				}
				else if (i == 0 && j == 1 && k == 1)
				{
					data = this.i0j1k1;
					return data != NoDataData;
				}
				else if (i == 1 && j == 0 && k == 0)
				{
					data = this.i1j0k0;
					return data != NoDataData;
				}
				else if (i == 1 && j == 0 && k == 1)
				{
					data = this.i1j0k1;
					return data != NoDataData;
				}
				else if (i == 1 && j == 1 && k == 0)
				{
					data = this.i1j1k0;
					return data != NoDataData;
				}
				else if (i == 1 && j == 1 && k == 1)
				{
					data = this.i1j1k1;
					return data != NoDataData;
				}

				throw new InvalidOperationException("how did none of the passed inputs hit a return by now?");
			}
			public void Set(in (int, int, int) ind, in byte data)
			{
				var i = mod2(ind.Item1);
				var j = mod2(ind.Item2);
				var k = mod2(ind.Item3);

				if (i == 0 && j == 0 && k == 0)
				{
					this.i0j0k0 = data;
				}
				else if (i == 0 && j == 0 && k == 1)
				{
					this.i0j0k1 = data;
				}
				else if (i == 0 && j == 1 && k == 0)
				{
					this.i0j1k0 = data;
				}
				else if (i == 0 && j == 1 && k == 1)
				{
					this.i0j1k1 = data;
				}
				else if (i == 1 && j == 0 && k == 0)
				{
					this.i1j0k0 = data;
				}
				else if (i == 1 && j == 0 && k == 1)
				{
					this.i1j0k1 = data;
				}
				else if (i == 1 && j == 1 && k == 0)
				{
					this.i1j1k0 = data;
				}
				else if (i == 1 && j == 1 && k == 1)
				{
					this.i1j1k1 = data;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}
		}
		/// <summary>
		/// Filled on the first GetBoundingMinMax call and reused afterwards.
		/// </summary>
		Tuple<(int, int, int), (int, int, int)> minMax;

		/// <summary>
		/// Keyed by floor(i/2), floor(j/2), floor(k/2).
		/// </summary>
		Dictionary<(int, int, int), InternalBlock> dataStore;

		/// <summary>
		/// The next code to hand out, which stays equal to strings.Count.
		/// </summary>
		int largestIndexInStringSet;
		Dictionary<string, int> stringsInSet;
		List<string> strings;

		protected MaterialExample(DataTypeNameSet.DataTypeName DataTypeName) : base(DataTypeName)
		{
			this.stringsInSet = new Dictionary<string, int>();
			this.strings = new List<string>();
			this.largestIndexInStringSet = 0;
			this.dataStore = new Dictionary<(int, int, int), InternalBlock>();

		}

		/// <summary>
		/// C# division truncates toward zero, so an odd negative number needs one subtracted. For
		/// -3, -3 / 2 gives -1 and the result is -2, so -4 and -3 share group -2, where mod2 gives
		/// them cells 0 and 1.
		/// </summary>
		int properFloorDiv2(int a)
		{
			if (a < 0)
			{
				if (a % 2 != 0)
				{
					return a / 2 - 1;
				}

				return a / 2;
			}

			return a / 2;
		}

		public override Tuple<(int, int, int), (int, int, int)> GetBoundingMinMax()
		{
			if (this.minMax == null)
			{
				int minX = int.MaxValue;
				int minY = int.MaxValue;
				int minZ = int.MaxValue;

				int maxX = int.MinValue;
				int maxY = int.MinValue;
				int maxZ = int.MinValue;

				// Each group is expanded into its filled cells, so the empty cells of a group do
				// not widen the bounds.
				foreach (var inSubBlock in this.dataStore.Keys.SelectMany(x => this.dataStore[x].indsFromSquashedInd(x)))
				{
					minX = Math.Min(minX, inSubBlock.Item1);
					minY = Math.Min(minY, inSubBlock.Item2);
					minZ = Math.Min(minZ, inSubBlock.Item3);


					maxX = Math.Max(maxX, inSubBlock.Item1);
					maxY = Math.Max(maxY, inSubBlock.Item2);
					maxZ = Math.Max(maxZ, inSubBlock.Item3);
				}

				this.minMax = Tuple.Create((minX, minY, minZ), (maxX, maxY, maxZ));
			}

			return this.minMax;
		}

		public override string GetValue(in (int, int, int) index)
		{
			// Throws InvalidOperationException both when the group is missing and when the cell
			// inside it is empty.
			var squashedIndex = (properFloorDiv2(index.Item1), properFloorDiv2(index.Item2), properFloorDiv2(index.Item3));
			if (this.dataStore.TryGetValue(squashedIndex, out var subVals))
			{
				if (subVals.Get(index, out byte matCode))
				{
					return GetStringFromInt(matCode);
				}
			}
			throw new InvalidOperationException();
		}

		public override IEnumerable<(int, int, int)> IndicesInQuery()
		{
			// Yields indices lazily group by group; within a group the order is fixed by
			// indsFromSquashedInd.
			return this.dataStore.Keys.SelectMany(squashedIndex => this.dataStore[squashedIndex].indsFromSquashedInd(squashedIndex));
		}

		public override bool IsIndexInQuery(in (int, int, int) index)
		{
			var squashedIndex = (properFloorDiv2(index.Item1), properFloorDiv2(index.Item2), properFloorDiv2(index.Item3));
			if (this.dataStore.TryGetValue(squashedIndex, out var subVals))
			{
				return subVals.Get(index, out _);
			}
			return false;
		}

		public override bool TryGetValue(in (int, int, int) index, out string ret)
		{
			var squashedIndex = (properFloorDiv2(index.Item1), properFloorDiv2(index.Item2), properFloorDiv2(index.Item3));
			if (this.dataStore.TryGetValue(squashedIndex, out var subVals))
			{
				if(subVals.Get(index, out byte matCode)){
					ret = GetStringFromInt(matCode);
					return true;
				}
			}
			ret = null;
			return false;
		}

		protected override void AddData(in (int, int, int) index, in string dataIn)
		{
			var matCode = GetIntFromString(dataIn);
			var squashedIndex = (properFloorDiv2(index.Item1), properFloorDiv2(index.Item2), properFloorDiv2(index.Item3));
			// The name is registered, and its code fixed, before the cell is written; the cast to
			// byte holds because codes stay below 255.
			if (this.dataStore.TryGetValue(squashedIndex, out var subVals))
			{
				subVals.Set(index, (byte)matCode);
			}
			else
			{
				// The first write to a group creates it, and its other seven cells stay empty.
				var newBlock = new InternalBlock();
				newBlock.Set(index, (byte)matCode);
				this.dataStore[squashedIndex] = newBlock;
			}

		}

		protected int GetIntFromString(string inputName)
		{
			// A name already in the table keeps its code, so each distinct name is stored once.
			if (this.stringsInSet.TryGetValue(inputName, out var ret))
			{
				return ret;
			}

			// Codes are stored as bytes and 255 marks an empty cell, so a 256th name has no code.
			if (this.largestIndexInStringSet >= 255)
			{
				throw new InvalidOperationException("A material column holds at most 255 distinct names.");
			}

			this.stringsInSet.Add(inputName, this.largestIndexInStringSet);
			this.strings.Add(inputName);
			this.largestIndexInStringSet++;
			return this.largestIndexInStringSet - 1;
		}

		protected string GetStringFromInt(int inputIndex)
		{
			// The code is used directly as a position in the list, which GetIntFromString fills in
			// code order.
			return this.strings[inputIndex];
		}

		public IEnumerable<string> GetAllValueOptions()
		{
			// Position in this sequence equals the material code.
			return this.strings.AsReadOnly();
		}

		/// <summary>
		/// Only the names in the code-to-name list are replaced; stored cell codes stay the same,
		/// so every cell with a given code now reads back the new name.
		/// </summary>
		public void Remap(Func<string, string> mappingFunction)
		{
			for (int i = 0; i < strings.Count; i++)
			{
				strings[i] = mappingFunction.Invoke(strings[i]);
			}
		}


		public class creator : BlockModelDataTypeCreatorGeneric
		{
			public creator(DataTypeNameSet.DataTypeName DataTypeName) : base(DataTypeName)
			{
				this.DataTypeToBuild = new MaterialExample(DataName);
			}
		}
	}
}
