/*
 * Keeps a list of named images, looked up case-insensitively, and hands them out with a flag
 * saying whether the caller now owns the returned image. An entry can carry its own image, point
 * into the image list held in Globals.Preferences through a name containing "[IL]_" followed by an
 * index, or name a file under the preferences' image folder. A name not in the list is tried as a
 * file directly. Dispose and Clear release only the images that entries hold themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace SolleVik.Core
{
    public class ImageList : List<ImageItem>, IDisposable
    {
        /// <summary>
        /// Disposes the held images but leaves the entries in the list, still referring to their
        /// disposed images.
        /// </summary>
        public void Dispose()
        {
            foreach (ImageItem v in this)
                if (v.Image != null)
                    v.Image.Dispose();
        }

        /// <summary>
        /// Returns the position of the first entry whose name matches ignoring case, or -1; e.g.
        /// "Logo.PNG" finds an entry named "logo.png".
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ImageItem item = this[i];
                if (String.Compare(item.Name, name, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public Image GetImage(string name, out bool dispose)
        {
            // dispose becomes true only when the image was loaded or fetched here; an image held
            // by an entry stays owned by the list.
            dispose = false;

            int ind = IndexOf(name);
            if (ind < 0)
            {
                string actualname = Path.Combine(Globals.Preferences.ImagesPath, name);
                if (File.Exists(actualname))
                {
                    dispose = true;
                    return Image.FromFile(actualname);
                }
                else
                    return null;
            }
            else
            {
                //see if it is embedded:
                ImageItem item = this[ind];
                if (item.Image != null)
                {
                    return item.Image;
                }
                else
                {
                    //see if it is from image lists:
                    //[IL]_
                    if (!string.IsNullOrEmpty(item.Name))
                    {
                        int ila = item.Name.IndexOf("[IL]_");
                        if (ila >= 0)
                        {
                            try
                            {
                                // Parses everything after the five-character marker: "tree[IL]_4"
                                // gives 4, and a non-numeric tail throws, so the catch returns
                                // null.
                                int ind2 = int.Parse(item.Name.Substring(ila + 5));
                                if (Globals.Preferences.ImageList != null && ind2 >= 0 && ind2 < Globals.Preferences.ImageList.Images.Count)
                                {
                                    dispose = true;
                                    return Globals.Preferences.ImageList.Images[ind2];
                                }
                            }
                            catch
                            {
                                return null;
                            }
                        }
                        else
                        {
                            //otherwise, it is actual image in image path:
                            string actualname = Path.Combine(Globals.Preferences.ImagesPath, item.Name);
                            if (File.Exists(actualname))
                            {
                                dispose = true;
                                return Image.FromFile(actualname);
                            }
                        }
                    }
                    return null;
                }
            }
        }

        #region Flush
        /// <summary>
        /// Hides List.Clear with new, so clearing through a List&lt;ImageItem&gt; reference skips
        /// the disposal.
        /// </summary>
        public new void Clear()
        {
            Dispose();
            base.Clear();
        }
        #endregion

    }
}
