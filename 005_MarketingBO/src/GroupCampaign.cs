/*
 * Persists a named campaign group through XPO, with a unique name of up to 50 characters and a
 * description of up to 500. Missing values are reported to DevExpress editors through
 * IDXDataErrorInfo. GetError runs the per-property check on a scratch ErrorInfo and turns any
 * result into one summary message.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;

namespace MarketingBO
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using System;
    using DevExpress.XtraEditors.DXErrorProvider;

    public class GroupCampaign : XPObject, IDXDataErrorInfo
    {
        
        private string _Name;
        [Size(50)]
        [Indexed(Unique = true)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue("Name", ref _Name, value);
            }
        }
        private string _Description;
        [Size(500)]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetPropertyValue("Description", ref _Description, value);
            }
        }

        public GroupCampaign() { }
        public GroupCampaign(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region IDXDataErrorInfo Members
        
        /// <summary>
        /// Each check writes to info only when its property name matches and the value is null or
        /// empty; otherwise info is left as passed in. Both fields produce Critical errors.
        /// </summary>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            if (propertyName == "Name" && string.IsNullOrEmpty(Name))
            {
                info.ErrorText = String.Format("The '{0}' field cannot be empty", propertyName);
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }
            if (propertyName == "Description" && string.IsNullOrEmpty(Description))
            {
                info.ErrorText = String.Format("The '{0}' field cannot be empty", propertyName);
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }
        }
        public void GetError(ErrorInfo info)
        {
            ErrorInfo infoTemp = new ErrorInfo();
            GetPropertyError("Name", infoTemp);
            // Description is checked only when Name produced no text, so at most one message
            // reaches the scratch object. The caller sees only the generic summary, never which
            // field failed.
            if (infoTemp.ErrorText == "")
                GetPropertyError("Description", infoTemp);
            if (infoTemp.ErrorText != "")
                info.ErrorText = "This object has errors";
        }
      
        #endregion
    }
}
