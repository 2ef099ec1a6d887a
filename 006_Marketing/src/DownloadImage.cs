using System;
using System.Drawing;
using System.IO;
using System.Net;

/// <summary>
/// This class allows to download an image from the network 
/// (if the URL and the internet are available of course).
/// If this applcation is going to work, a valid internet connection is required.
/// </summary>
public class DownloadImage
{
    string _imageUrl;
    public Bitmap bitmap;

    /// <summary>
    /// Pass a valid URL to the constructor.
    /// </summary>
    public DownloadImage(string imageUrl)
    {
        _imageUrl = imageUrl;
    }

	/// <summary>
	/// Any failure returns false instead of throwing, and bitmap then keeps its earlier value.
	/// </summary>
	public bool Download()
    {
        try
        {
            WebClient client = new WebClient();
            Stream stream = client.OpenRead(_imageUrl);
            using (Bitmap decoded = new Bitmap(stream))
            {
                bitmap = new Bitmap(decoded);
            }
            stream.Flush();
            stream.Close();
            return true;
        }
        catch (Exception err)
        {
            return false;
        }

    }

    /// <summary>
    /// Only opens the address to see whether it answers. Nothing is decoded, so a reachable URL
    /// that is not a picture still returns true.
    /// </summary>
    public bool TestDownload()
    {
        try
        {
            WebClient client = new WebClient();
            Stream stream = client.OpenRead(_imageUrl);
            stream.Flush();
            stream.Close();
            return true;
        }
        catch (Exception err)
        {
            return false;
        }

    }



    public Bitmap GetImage()
    {
        return bitmap;
    }

    public void SaveImage(string filename, System.Drawing.Imaging.ImageFormat format)
    {
        // Saving is skipped silently while no image has been downloaded.
        if (bitmap != null)
        {
            bitmap.Save(filename, format);
        }

    }
}
