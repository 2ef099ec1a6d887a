using System;

namespace SolleVik.Core
{
	/// <summary>
	/// 浮点数矩形大小结构体
	/// </summary>
    public struct SizeReal
    {
        /// <summary>
        /// Fields hold any double as given; no check rejects negative, NaN or infinite values.
        /// </summary>
        private double _Width;
        private double _Height;

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        /// <summary>
        /// 用点结构初始化大小结构
        /// </summary>
        /// <param name="point">点结构</param>
        public SizeReal(PointReal point)
        {
            // X becomes the width and Y the height, so point (3, 4) gives a 3 x 4 size.
            _Width = point.X;
            _Height = point.Y;
        }
        /// <summary>
        /// 用宽度和高度初始化大小结构
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public SizeReal(double width, double height)
        {
            _Width = width;
            _Height = height;
        }
        /// <summary>
        /// 一个默认的空的矩形大小
        /// </summary>
        public static SizeReal Empty
        {
            get { return new SizeReal(0, 0); }
        }
        /// <summary>
        /// 判断是否是一个空的矩形大小
        /// </summary>
        public bool IsEmpty
        {
            // Both parts must be exactly zero; a 0 x 5 size is not empty.
            get { return (_Width == 0 && _Height == 0); }
        }
        /// <summary>
        /// 2个矩形大小相加
        /// </summary>
        /// <param name="sz1">被加数</param>
        /// <param name="sz2">加数</param>
        /// <returns>和的结果</returns>
        public static SizeReal Add(SizeReal sz1, SizeReal sz2)
        {
            // Adds each part on its own: (2, 3) + (1.5, 4) = (3.5, 7).
            return new SizeReal(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        }
        /// <summary>
        /// 2个矩形大小相减
        /// </summary>
        /// <param name="sz1">被减数</param>
        /// <param name="sz2">减数</param>
        /// <returns>差的结果</returns>
        public static SizeReal Subtract(SizeReal sz1, SizeReal sz2)
        {
            // The result can go negative: (2, 3) - (5, 1) = (-3, 2).
            return new SizeReal(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        }
        /// <summary>
        /// 2个矩形大小相加
        /// </summary>
        /// <param name="sz1">被加数</param>
        /// <param name="sz2">加数</param>
        /// <returns>和的结果</returns>
        public static SizeReal operator +(SizeReal sz1, SizeReal sz2)
        {
            return SizeReal.Add(sz1, sz2);
        }
        /// <summary>
        /// 2个矩形大小相减
        /// </summary>
        /// <param name="sz1">被减数</param>
        /// <param name="sz2">减数</param>
        /// <returns>差的结果</returns>
        public static SizeReal operator -(SizeReal sz1, SizeReal sz2)
        {
            return SizeReal.Subtract(sz1, sz2);
        }
        /// <summary>
        /// 判断2个矩形大小的结果是否相等
        /// </summary>
        /// <param name="sz1">矩形大小1</param>
        /// <param name="sz2">矩形大小2</param>
        /// <returns>如果宽度和高度都相同返回True，否则返回False</returns>
        public static bool operator ==(SizeReal sz1, SizeReal sz2)
        {
            // Exact double comparison with no tolerance, so sizes built from 0.1 + 0.2 and from
            // 0.3 differ, and a NaN part never matches.
            return sz1.Width == sz2.Width && sz1.Height == sz2.Height;
        }
        /// <summary>
        /// 判断2个矩形大小的结果是否不相等
        /// </summary>
        /// <param name="sz1">矩形大小1</param>
        /// <param name="sz2">矩形大小2</param>
        /// <returns>如果宽度或者高度任何一个不相同返回True，否则返回False</returns>
        public static bool operator !=(SizeReal sz1, SizeReal sz2)
        {
            // Always the opposite of ==, NaN parts included.
            return sz1.Width != sz2.Width || sz1.Height != sz2.Height;
        }
        /// <summary>
        /// 由矩形点强制转换成矩形大小
        /// </summary>
        /// <param name="point">点</param>
        /// <returns>根据这个矩形点构造新矩形大小</returns>
        public static explicit operator SizeReal(PointReal point)
        {
            // Uses the same X-to-width, Y-to-height mapping as the point constructor.
            return new SizeReal(point.X, point.Y);
        }
        /// <summary>
        /// 得到矩形大小的HashCode
        /// </summary>
        /// <returns>矩形大小的HashCode</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// 判断object和矩形大小是否相等
        /// </summary>
        /// <param name="obj">被比较的对象</param>
        /// <returns>如果相等返回True否则返回False</returns>
        public override bool Equals(object obj)
        {
            SizeReal sr;

            if (obj == null)
                return false;
            if (Object.ReferenceEquals(this, obj))
                return true;
            // The type test keeps the unboxing cast below from throwing when obj is not a
            // SizeReal.
            if (GetType() != obj.GetType())
                return false;

            sr = (SizeReal)obj;
            // Same exact comparison as the == operator.
            return ((sr.Width == this.Width) &&
                    (sr.Height == this.Height) &&
                    (sr.GetType().Equals(this.GetType())));
        }
    }
}
