/*
 * Keeps an ordered list of map layers tied to one data source, with name lookup and the reordering
 * moves an editor needs: swap, up or down one slot, move to any slot, to the end or to the front.
 * Name lookups go through IndexOf, which ignores case and returns the first match. LayerUp and
 * LayerDown keep each slot's HeaderOid in place while the layers themselves trade slots.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core.Expressions;
using Lorbefen.BrimeNia.Core;

namespace Lorbefen.BrimeNia.Core
{
	public class Layers : List<Layer>
	{
		private DataSource _DataSource;
		
		public DataSource DataSource
		{
			set {_DataSource = value;}
			get {return _DataSource;}
		}

        public Layer this[string name]
        {
            get
            {
                return LayerByName(name);
            }
        }

        public Layers(DataSource dataSource)
        {
            _DataSource = dataSource;
        }

        /// <summary>
        /// Moves the layer to the last slot by shifting the ones above it down one place. Returns
        /// the index unchanged when it is already the last, and 0 without changes when it is out
        /// of range.
        /// </summary>
        public int BringToTop(int index)
		{
            // Checked first so that the last slot returns its own index instead of falling into
            // the out-of-range case below.
            if (index >= 0 && index == Count - 1) return index;
            if (index < 0 || index >= Count - 1) return 0;

			Layer layer = this[index];

            for (int i = index; i < this.Count - 1; i++)
            {
                this[i] = this[i + 1];
            }

            this[Count - 1] = layer;

            return this.Count - 1;
		}

        /// <summary>
        /// There is no bounds check here; an invalid index throws from the list indexer.
        /// </summary>
        public void Exchange(int index1, int index2)
		{
            Layer layer = this[index1]; ;
            this[index1] = this[index2];
            this[index2] = layer;
		}

		public void ChangePosition(int fromIndex, int toIndex)
		{
            if (fromIndex == toIndex || fromIndex < 0 || fromIndex > Count - 1 || toIndex < 0 || toIndex > Count - 1) return;

            Layer layer = this[fromIndex];

            // When moving later, inserting after the target before removing shifts the list back
            // by one, so the layer lands at toIndex. Example: [A,B,C,D] from 0 to 2: inserting at
            // 3 gives [A,B,C,A,D], and removing 0 gives [B,C,A,D].
            if (toIndex > fromIndex)
            {
                this.Insert(toIndex + 1,layer);
                RemoveAt(fromIndex);
            }
            else
            {
                this.RemoveAt(fromIndex);
                this.Insert(toIndex, layer);
            }
		}

		public int IndexOf(string name)
		{
            for (int i = 0; i < Count; i++)
            {
                // The comparison ignores case, and the first match wins when names repeat.
                if (String.Compare(this[i].Name, name, true) == 0) return i;
            }

			return -1;
		}

		public Layer LayerByName(string name)
		{
			int index = IndexOf(name);
			return index < 0 ?  null : this[index] ;
		}

		public int LayerUp(int index)
		{
            if (index <= 0 || index > Count - 1) return -1;
            
            int index2 = index - 1;
            // Each slot's HeaderOid is recorded before the swap and written back after it, so the
            // ids stay with the positions rather than moving with the layers.
            List<int> list = new List<int>();
            SaveOid(list);
            Exchange(index,index2);
            RestoreOid(list);
            
			return index2;
		}

		public int LayerDown(int index)
		{
            if (index < 0 || index >= Count - 1) return -1;

            int index2 = index + 1;
            // Uses the same HeaderOid save and restore as LayerUp.
            List<int> list = new List<int>();
            SaveOid(list);
            Exchange(index, index2);
            RestoreOid(list);

			return index2;
		}

        private void SaveOid(List<int> list)
        {
            for (int i = 0; i < Count; i++) list.Add(this[i].HeaderOid);
        }

        private void RestoreOid(List<int> list)
        {
            for (int i = 0; i < Count; i++) this[i].HeaderOid = list[i];
        }

        public void PopulateList(List<Layer> list)
        {
            // The target is cleared first, so it ends up holding exactly these layers in the same
            // order.
            list.Clear();
           Layer layer;

            for (int i = 0; i < this.Count; i++)
            {
                layer = this[i];
                list.Add(layer);
            }
        }

		public int SendToBack(int index)
		{
            // Shifts the layers before index up one slot and puts the chosen layer at 0; the
            // result is 0 on every path.
            if (Count == 0 || index < 0) return 0;

            Layer layer = this[index];

            for (int i = index; i > 0; i--)
            {
                this[i] = this[i - 1];
            }

            this[0] = layer;

			return 0;
		}
	}
}
