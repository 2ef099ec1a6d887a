/*
 * Keeps a category, caption and System.Type together as a mutable record; the constructor sets all
 * three, and each property reads or replaces one of them.
 */
using System;
using System.Windows.Forms;
using Lorbefen.BrimeNia.WinForms.Extensions;
using Lorbefen.BrimeNia.WinForms.Graphics;
using Lorbefen.BrimeNia.WinForms;
using VideoTimeline.Service.BrimeNiaService;

namespace VideoTimeline.MediaDraw
{
    public class RegisteredEventInfo
    {
        #region fields

        string _Category;
        string _Caption;
        Type _Type;

        #endregion fields

        /// <summary>
        /// Stores the arguments without any checks, so null or empty values are kept and later
        /// returned exactly as given.
        /// </summary>
        public RegisteredEventInfo(string category, string caption, Type type)
        {
            _Category = category;
            _Caption = caption;
            _Type = type;
        }

        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        public string Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }

        public Type Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
    }
}
