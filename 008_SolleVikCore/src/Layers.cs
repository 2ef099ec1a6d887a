using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolleVik.Core
{
	/// <summary>
	/// MapInfo layers list
	/// </summary>
	public class Layers : List<Layer>
	{
		private Gis _Gis;
		public Gis Gis { get { return _Gis; } set { _Gis = value; } }

		#region Get Layer

		/// <summary>
		/// Get a layer by its name.
		/// </summary>
		/// <param name="name">The name of the layer.</param>
		/// <returns>A layer object.</returns>
		public Layer this[string name] { get { return LayerByName(name); } }

		#endregion

		public Layers(Gis gis)
		{
			_Gis = gis;
		}

		/// <summary>
		/// Move a layer to the top of the list
		/// </summary>
		/// <param name="index">index of layer to move</param>
		/// <returns>New index</returns>
		public int BringToTop(int index)
		{
			// An index of Count - 1 already sits on top and is returned as it is; an out-of-range
			// index returns 0.
			if (index >= 0 && index == Count - 1)
				return index;
			if (index < 0 || index >= Count - 1)
				return 0;

			Layer layer = this[index];
			// Shifts every layer above index down one slot, then drops the saved layer at the end.
			// For example, with five layers, moving index 1 gives old order 0,2,3,4,1.
			for (int iLayer = index; iLayer < Count - 1; iLayer++)
				this[iLayer] = this[iLayer + 1];
			this[Count - 1] = layer;
			return Count - 1;
		}

		/// <summary>
		/// Move a layer to the back of the list, this will ensure that its drawn first  
		/// </summary>
		/// <param name="index">index of layer to move</param>
		/// <returns>New index</returns>
		public int SendToBack(int index)
		{
			// Only negative indexes and an empty list are rejected here; an index at or past Count
			// is not checked and makes the indexer throw.
			if (Count == 0 || index < 0)
				return 0;

			Layer layer = this[index];
			// Shifts every layer below index up one slot so that the saved layer can take slot 0,
			// the slot drawn first.
			for (int iLayer = index; iLayer > 0; iLayer--)
				this[iLayer] = this[iLayer - 1];
			this[0] = layer;
			return 0;
		}

		/// <summary>
		/// Swaps two entries in place; both indexes must be valid or the list indexer throws.
		/// </summary>
		public void Exchange( int index1, int index2 )
		{
			Layer tmpLayer ;
			tmpLayer = this[index1];
			this[index1] = this[index2];
			this[index2] = tmpLayer;
		}

		/// <summary>
		/// Change the drawing order of the layers.
		/// </summary>
		/// <param name="fromIndex">The order index of the layer to be changed</param>
		/// <param name="toIndex">The new order index of the layer</param>
		public void ChangePosition(int fromIndex, int toIndex)
		{
			// Equal, negative or past-the-end indexes leave the list unchanged without any error.
			if (fromIndex == toIndex ||
				fromIndex < 0 || fromIndex > Count - 1 ||
				toIndex < 0 || toIndex > Count - 1)
				return;

			Layer layer = this[fromIndex];
			// When moving forward, insertion at toIndex + 1 happens before removal, so after the
			// removal shifts everything down the layer lands exactly at toIndex. For example,
			// moving 1 to 3 in A,B,C,D,E inserts B after D and then removes the old B, giving
			// A,C,D,B,E.
			if (toIndex > fromIndex)
			{
				this.Insert(toIndex + 1, layer);
				this.RemoveAt(fromIndex);
			}
			else
			{
				// When moving backward, removal comes first; the slots before fromIndex do not
				// shift, so toIndex still points where intended.
				this.RemoveAt(fromIndex);
				this.Insert(toIndex, layer);
			}					
		}

		/// <summary>
		/// The index of a layer matching name.
		/// </summary>
		/// <param name="name">Name of the layer.</param>
		/// <returns>Layer index or -1 if there are no layers matching the name.</returns>
		public int IndexOf(string name)
		{
			// Name matching ignores case, and the first match in list order wins when names
			// repeat.
			for (int i = 0; i < Count; i++)
					if (String.Compare(this[i].Name, name, true) == 0)
						return i;
			return -1;
		}

		/// <summary>
		/// Retrieve layer by name.
		/// </summary>
		/// <param name="name">Name of the layer.</param>
		/// <returns>The layer or null if there is no layer matching the name.</returns>
		public Layer LayerByName(string name)
		{
			int index = IndexOf(name);
			return (index < 0 ? null : this[index]);
		}

		/// <summary>
		/// Move a layer at specific index up one
		/// </summary>
		/// <param name="index">Index of layer to move</param>
		/// <returns>New index or -1</returns>
		public int LayerUp(int index)
		{
			// Index 0 cannot move lower, so it returns -1 like an out-of-range index.
			if (index <= 0 || index > (Count - 1))
				return -1;

			int newIndex = index - 1;
			this.Exchange(index, newIndex);
			return newIndex;
		}

		/// <summary>
		/// Move a layer at specific index down one
		/// </summary>
		/// <param name="index">Index of layer to move</param>
		/// <returns>New index or -1</returns>
		public int LayerDown(int index)
		{
			// The last index cannot move higher, so it returns -1 like an out-of-range index.
			if (index < 0 || index >= (Count - 1))
				return -1;

			int newIndex = index + 1;
			this.Exchange(index, newIndex);
			return newIndex;
		}

		/// <summary>
		/// Populates the list with all layers.
		/// </summary>
		/// <param name="list"></param>
		public void PopulateList(List<Layer> list)
		{
			// The target list is emptied first, so it ends up holding exactly this list's layers
			// in drawing order and keeps nothing it held before.
			list.Clear();
			for (int iLayer = 0; iLayer < Count; iLayer++)
			{
				Layer layer = this[iLayer];
				list.Add(layer);
			}
		}

	}
}
