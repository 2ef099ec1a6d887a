/*
 * Holds an ordered list of renderers and writes it to or reads it from a binary stream; the event
 * arguments alongside it carry a Graphics, a view rectangle and a back colour. Up and Down reorder
 * the list by swapping neighbours. LoadFromStream reads back the layout SaveToStream writes: a
 * version byte, a count, then per renderer a type byte followed by that renderer's own data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;



namespace Lorbefen.BrimeNia.Core
{
    #region CustomSampleRenderingEventArgs

    public class CustomSampleRenderingEventArgs : EventArgs
    {
        private Graphics _Graphics;
        private Rectangle _ViewArea;
        private Color _BackColor;

        public Graphics Graphics
        {
            get { return _Graphics; }
            set { _Graphics = value; }
        }

        public Rectangle ViewArea
        {
            get { return _ViewArea; }
            set { _ViewArea = value; }
        }

        public Color BackColor
        {
            get { return _BackColor; }
            set { _BackColor = value; }
        }

        public CustomSampleRenderingEventArgs(Graphics graphics, Rectangle drawArea, Color backColor)
        {
            _Graphics = graphics; 
            _ViewArea = drawArea; 
            _BackColor = backColor;
        }
        
    }
    #endregion
    
    #region Renderers

    public class Renderers : List<BaseRenderer>
    {
        /// <summary>
        /// Swaps the renderer at index with the one before it, moving it one place toward the
        /// front; index 0, a negative index or one past the end returns false and changes nothing.
        /// With 3 renderers, Up(2) swaps slots 1 and 2.
        /// </summary>
        public bool Up(int index)
        {
            if (index <= 0 || index > Count - 1)  return false;
            BaseRenderer tmpRender = this[index - 1];
            this[index - 1] = this[index];
            this[index] = tmpRender;
            return true;
        }

        /// <summary>
        /// Mirror of Up: swaps with the next renderer, so the last index, a negative one or one
        /// past the end returns false.
        /// </summary>
        public bool Down(int index)
        {
            if (index < 0 || index >= Count - 1 ) return false;
            BaseRenderer tmpRender = this[index + 1];
            this[index + 1] = this[index];
            this[index] = tmpRender;
            return true;
        }

        public void LoadFromStream(System.IO.BinaryReader r)
        {
            // Clearing first makes loading replace the list rather than append to it. The version
            // byte is read only to advance the stream; nothing below depends on its value.
            Clear();
            byte version = r.ReadByte();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                byte renderType = r.ReadByte();
                BaseRenderer newRenderer = null;
                switch (renderType) 
                {
                    case 0:
                        newRenderer = new LineRenderer();
                        break;
                    case 1:
                        newRenderer = new AreaRenderer();
                        break;
                    case 2:
                        newRenderer = new SymbolRenderer();
                        break;
                    case 3:
                        newRenderer = new CustomRenderer();
                        break;
                
                }
                // An unknown type byte, such as the 5 SaveToStream writes, creates no renderer and
                // has no body to read, so the entry is skipped and the list can end up shorter
                // than the stored count.
                if (newRenderer == null) continue;
                newRenderer.LoadFromStream(r);
                Add(newRenderer);
            }
        }

        public void SaveToStream(System.IO.BinaryWriter w)
        {
            byte version=100;
            w.Write(version);
            int count = Count;
            w.Write(count);
            
            for (int i = 0; i < count; i++)
            {
                BaseRenderer renderer = this[i];
                // Type 5 marks any other renderer class; LoadFromStream does not recognise it, so
                // its body is not written.
                byte renderType = 5;
                // Types are matched exactly with GetType, so a subclass of any of the four classes
                // also gets type 5.
                if (renderer.GetType().Equals( typeof(LineRenderer))) renderType = 0;
                else if (renderer.GetType().Equals(typeof(AreaRenderer))) renderType = 1;
                else if (renderer.GetType().Equals(typeof(SymbolRenderer))) renderType = 2;
                else if (renderer.GetType().Equals(typeof(CustomRenderer))) renderType = 3;
                w.Write(renderType);
                if (renderType != 5) renderer.SaveToStream(w);
            }
        }
    }
    #endregion

}
