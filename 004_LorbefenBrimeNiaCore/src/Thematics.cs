/*
 * Holds an ordered list of Thematic groups and saves or loads them as a binary block: a version
 * byte, an Int32 count, then each group's own data. The rendering queries and passes look only at
 * groups that are enabled and whose zoom range accepts the given Grapher. Within those groups, the
 * renderers are visited in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    public class Thematics : List<Thematic>
    {
        public void LoadFromFile(string fileName)
        {
            // A missing file returns quietly and leaves the current contents in place, because
            // Clear runs only inside LoadFromStream.
            if (!File.Exists(fileName)) return;
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader reader = new BinaryReader(fileStream);
            // The finally block closes the stream even when parsing throws partway through, which
            // can leave the list partly filled.
            try
            {
                LoadFromStream(reader);
            }
            finally
            {
                fileStream.Close();
                reader.Close();
            }
        }
        public void SaveToFile(string fileName)
        {
            // FileMode.Create truncates an existing file, so a failed save leaves only what was
            // written before the failure.
            FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter writer = new BinaryWriter(fileStream);
            try
            {
                SaveToStream(writer);
            }
            finally
            {
                fileStream.Close();
                writer.Close();
            }
        }

        public void LoadFromStream(BinaryReader reader)
        {
            //version
            Clear();
            // The version byte is read only to move past it; its value does not change how the
            // rest is parsed.
            byte type = reader.ReadByte();
            int length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                // Each group starts from placeholder constructor values and then reads its own
                // bytes, so its layout must match Thematic.SaveToStream.
                Thematic thematic = new Thematic(0, 0);
                thematic.LoadFromStream(reader);
                Add(thematic);
            }
        }
        public void SaveToStream(BinaryWriter writer)
        {
            //write version
            byte version = 100;
            // The version byte and then the count are written in the order LoadFromStream reads
            // them back.
            writer.Write(version);
            int count = Count;
            writer.Write(count);
            foreach (Thematic thematic in this)
            {
                thematic.SaveToStream(writer);
            }
        }
        /// <summary>
        /// The match is exact on the runtime type, so a renderer derived from the given type does
        /// not count.
        /// </summary>
        public bool HasRenderersOfType(Type type, Grapher grapher)
        {
            foreach (Thematic thematic in this)
                if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                {
                    foreach (BaseRenderer renderer in thematic.Renderers)
                    {
                        if (renderer.GetType().Equals(type))
                            return true;
                    }

                }
            return false;
        }

        /// <summary>
        /// Returns the first match in group order and then renderer order, or null when no
        /// qualifying group has one.
        /// </summary>
        public BaseRenderer FirstRendererOfType(Type type, Grapher grapher)
        {
            foreach (Thematic thematic in this)
                if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                {
                    foreach (BaseRenderer renderer in thematic.Renderers)
                    {
                        if (renderer.GetType().Equals(type))
                            return renderer;
                    }

                }
            return null;
        }

        public bool HasRenderers(Grapher grapher)
        {
            foreach (Thematic thematic in this)
                if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                {
                    // Any enabled, in-range group with renderers decides the result; empty groups
                    // are skipped.
                    if (thematic.Renderers.Count>0) return true;
                }
            return false;
        }

        /// <summary>
        /// An empty list, or one where no group is enabled, counts as in range. For example, two
        /// disabled groups give true, while one enabled group that is out of range gives false.
        /// </summary>
        public bool IsInZoomRange(Grapher grapher)
        {
            if (Count > 0)
            {
                int k = 0;
                foreach (Thematic ra in this)
                {
                    if (ra.Enabled) k++;
                }
                if (k == 0) return true;
                else
                {
                    foreach (Thematic thematic in this)
                        if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                            return true;
                    return false;
                }
            }
            else return true;
        }

        /// <summary>
        /// Unlike IsInZoomRange, a non-empty list whose groups are all disabled gives false here.
        /// </summary>
        public bool IsEnabledAndInZoomRange(Grapher grapher)
        {
            if (Count > 0)
            {
                foreach (Thematic thematic in this)
                    if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                        return true;
                return false;
            }
            else return true;
        }
        /// <summary>
        /// Prepare and UnPrepare use the same filter, so while the Grapher's zoom stays unchanged
        /// between the two calls, the same renderers are prepared and then unprepared.
        /// </summary>
        public void Prepare(Layer layer, Grapher grapher, System.Drawing.Graphics graphics, RectReal visualWindow, IShapeEnumerator enumerator)
        {
            foreach (Thematic thematic in this)
                if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                    foreach (BaseRenderer renderer in thematic.Renderers)
                        renderer.Prepare(layer, grapher, graphics, visualWindow, enumerator);
        }
        public void DrawShapeToRenderers(Layer layer, int oid, BaseShape shape, Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, System.Drawing.Region region, ShapeDrawMode mode)
        {
            // Drawing is passed to each qualifying group, which sends the shape on to its own
            // renderers.
            foreach (Thematic thematic in this)
                if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                    thematic.DrawShapeToRenderers(layer, oid, shape, grapher, graphics, clipArea, region, mode);
        }
        public void UnPrepare(Layer layer, Grapher grapher, System.Drawing.Graphics graphics, RectReal visualWindow)
        {
            foreach (Thematic thematic in this)
                if (thematic.Enabled && thematic.IsInZoomRange(grapher))
                    foreach (BaseRenderer renderer in thematic.Renderers)
                        renderer.UnPrepare(layer, grapher, graphics, visualWindow);
        }
    }
}
