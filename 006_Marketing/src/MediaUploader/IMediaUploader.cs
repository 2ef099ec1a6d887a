using System.Drawing;

namespace MediaUploader
{
    /// <summary>
    /// A photo/video upload service. The program loads the plug-ins that implement it
    /// (YouTubeUploader, FlickrUploader, FTPUploader) and picks one by UploaderID.
    /// </summary>
    public interface IMediaUploader
    {
        string UploaderID { get; }
        string UploaderName { get; }
        bool SupportsPhotos { get; }
        bool SupportsVideos { get; }
        Image GetUploaderIcon { get; }
        void ConfigureDialog();
        bool UploadPhoto(string fileName, string title, string tags, string description, bool ispublic, ref string photoId, ref string url);
        bool UploadVideo(string fileName, string title, string tags, string description, bool ispublic, ref string videoId, ref string url);
    }
}
