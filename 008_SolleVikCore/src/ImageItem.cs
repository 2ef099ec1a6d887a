using System.Drawing;
namespace SolleVik.Core
{
    /// <summary>
    /// 图片项
    /// </summary>
    public class ImageItem
    {
        #region 变量
        //变量
        private string _Name;
        /// <summary>
        /// Holds the caller's Image reference; this class never disposes it.
        /// </summary>
        private Image _Image;
        #endregion

        #region 属性
        //属性
        /// <summary>
        /// 图片项名称
        /// </summary>
        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }
        /// <summary>
        /// 图片项的图片
        /// </summary>
        public Image Image
        {
            set { _Image = value; }
            get { return _Image; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="name">图片项名称（一般填图片名称）</param>
        public ImageItem(Image image, string name)
        {
            // Name and image are stored as given, with no null check and no uniqueness check on
            // the name.
            this._Name = name;
            this._Image = image;
        }
        #endregion
    }
}
