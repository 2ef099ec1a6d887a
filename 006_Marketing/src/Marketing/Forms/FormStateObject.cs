/*
 * Stores a Windows Forms form's window state, position and size as an XPO record keyed by form
 * name. Each setter goes through SetPropertyValue so that XPO tracks the change and saves it with
 * the session.
 */
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Marketing.Forms
{
    public class FormStateObject : XPLiteObject
    {
        public FormStateObject()
        {
        }
        /// <summary>
        /// Binds the object to the given session, while the parameterless overload uses XPO's
        /// default session.
        /// </summary>
        public FormStateObject(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        string fFormName;
        /// <summary>
        /// The caller assigns the key instead of XPO generating it, and the name is stored in at
        /// most 60 characters.
        /// </summary>
        [SizeAttribute(60), KeyAttribute(false)]
        public string FormName
        {
            get { return fFormName; }
            set { SetPropertyValue("FormName", ref fFormName, value); }
        }
        FormWindowState fWindowState;
        public FormWindowState WindowState
        {
            get { return fWindowState; }
            set { SetPropertyValue("WindowState", ref fWindowState, value); }
        }
        int fLeft;
        public int Left
        {
            get { return fLeft; }
            set { SetPropertyValue("Left", ref fLeft, value); }
        }
        int fTop;
        public int Top
        {
            get { return fTop; }
            set { SetPropertyValue("Top", ref fTop, value); }
        }
        int fWidth;
        public int Width
        {
            get { return fWidth; }
            set { SetPropertyValue("Width", ref fWidth, value); }
        }
        int fHeight;
        public int Height
        {
            get { return fHeight; }
            set { SetPropertyValue("Height", ref fHeight, value); }
        }
    }
}
