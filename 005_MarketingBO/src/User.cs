/*
 * Defines two XPO persistent classes. UserInterestDet links a Customer to a UserInterest, and
 * Group is a named group with a description. Group reports empty fields to DevExpress editors
 * through IDXDataErrorInfo.
 */
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;

namespace MarketingBO
{
    public class UserInterestDet : XPObject
    {
        public UserInterestDet()
        { }

        public UserInterestDet(Session session)
            : base(session)
        { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        private UserInterest _Interest;
        public UserInterest Interest
        {
            get { return _Interest; }
            // SetPropertyValue stores the value and raises XPO's change notification, so the
            // session sees the new reference when it saves.
            set { SetPropertyValue("Interest", ref _Interest, value); }
        }

        /// <summary>The interest under the name the SMS wizard's filters give it (Groups.Group.Oid).</summary>
        public UserInterest Group { get { return Interest; } }

        private Customer _Customer;
        [Association("Customer-UserInterestDet", typeof( Customer ))]
        public Customer Customer
        {
            get { return _Customer; }
            set { SetPropertyValue("Customer", ref _Customer, value); }
        }
    }

    public class Group : XPObject, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo
    {
        public Group()
        { }

        public Group(Session session)
            : base(session)
        { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        private string _Name;
        /// <summary>
        /// The unique index makes the database reject a second Group with the same Name when it is
        /// saved.
        /// </summary>
        [Indexed(Unique = true)]
        [Size(50)]
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue("Name", ref _Name, value); }
        }

        private string _Description;
        [Size(500)]
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue("Description", ref _Description, value); }
        }

        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            // Only the branch matching propertyName can fire. For example, Name null or "" sets
            // the Critical text "The 'Name' field cannot be empty". Any other property name leaves
            // info unchanged.
            if ((propertyName == "Name") && (string.IsNullOrEmpty(Name)))
            {
                info.ErrorText = string.Format(
                    "The '{0}' field cannot be empty", propertyName);
                info.ErrorType = ErrorType.Critical;
            }
            if ((propertyName == "Description") && (string.IsNullOrEmpty(Description)))
            {
                info.ErrorText = string.Format(
                    "The '{0}' field cannot be empty", propertyName);
                info.ErrorType = ErrorType.Critical;
            }
        }

        public void GetError(ErrorInfo info)
        {
            // A scratch ErrorInfo keeps the per-field message out of the caller's info.
            // Description is checked only if Name gave no text. For example, Name "A" with
            // Description "" fails only the second check, and info then gets the generic object
            // message.
            ErrorInfo Ei = new ErrorInfo();
            GetPropertyError("Name", Ei);
            if (Ei.ErrorText == string.Empty) GetPropertyError("Description", Ei);
            if (Ei.ErrorText != string.Empty) info.ErrorText = "This object has errors";
        }
    }
}
