// Stand-in for DevExpress WinForms (DevExpress.XtraEditors.DXErrorProvider): an ErrorProvider that asks
// the current item of its data source (IDXDataErrorInfo) for errors and marks the bound controls.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical }

    public class ErrorInfo
    {
        public string ErrorText = "";
        public ErrorType ErrorType = ErrorType.None;
    }

    public interface IDXDataErrorInfo
    {
        void GetPropertyError(string propertyName, ErrorInfo info);
        void GetError(ErrorInfo info);
    }

    public class DXErrorProvider : ErrorProvider
    {
        public DXErrorProvider() { }
        public DXErrorProvider(IContainer container) : this() { container.Add(this); }

        object Current
        {
            get
            {
                var bs = DataSource as BindingSource;
                if (bs != null) return bs.Current;
                var cm = ContainerControl != null && DataSource != null ? ContainerControl.BindingContext[DataSource, DataMember] : null;
                return cm != null && cm.Position >= 0 && cm.Position < cm.Count ? cm.Current : null;
            }
        }

        /// <summary>Checks the current item and marks each bound control with its property's error.</summary>
        public bool HasErrors
        {
            get
            {
                var item = Current as IDXDataErrorInfo;
                if (item == null) return false;
                bool any = false;
                if (ContainerControl != null) any = Mark(ContainerControl, item);
                var info = new ErrorInfo();
                item.GetError(info);
                return any || info.ErrorText != "";
            }
        }

        bool Mark(Control parent, IDXDataErrorInfo item)
        {
            bool any = false;
            foreach (Control c in parent.Controls)
            {
                foreach (Binding b in c.DataBindings)
                {
                    if (b.DataSource != DataSource) continue;
                    var info = new ErrorInfo();
                    item.GetPropertyError(b.BindingMemberInfo.BindingField, info);
                    // Only the text is used: ErrorType is ignored, so warnings and information
                    // show the same error icon, unlike DevExpress, which picks the icon by type.
                    SetError(c, info.ErrorText);
                    any |= info.ErrorText != "";
                }
                any |= Mark(c, item);
            }
            return any;
        }
    }
}
