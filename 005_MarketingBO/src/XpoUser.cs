/*
 * Defines the persistent user record that DevExpress XPO maps to a database table. It holds the
 * account fields for login and lockout tracking: user name, application name, password, recovery
 * question and answer, approval and lock flags, and failed-attempt counters with their window
 * start times, plus the Nombre, Direccion and Telefono strings. Each setter goes through
 * SetPropertyValue, which lets the session track the change for persisting and raise change
 * notifications. Role membership is reached through Roles, one side of the "User-Roles"
 * association with XpoUsersInRoles.
 */
using System;
using DevExpress.Xpo;
using System.Security.Cryptography;
using System.Xml.Serialization;
namespace MarketingBO
{
    public class XpoUser : XPCustomObject
    {
        /// <summary>
        /// Without a session argument, the object is bound to XPO's default session.
        /// </summary>
        public XpoUser()
        {
        }

        /// <summary>
        /// The constructor XPO uses when loading objects; code creating a user in a specific
        /// session calls it too.
        /// </summary>
        public XpoUser(Session session) : base(session)
        {
        }

        Guid _userID;
        /// <summary>
        /// Key(true) tells XPO to generate the Guid key itself, so callers need not assign UserID
        /// on a new user.
        /// </summary>
        [Key(true)]
        public Guid UserID
        {
            get { return _userID; }
            set { SetPropertyValue("UserID", ref _userID, value); }
        }
        string _userName;
        /// <summary>
        /// Indexed adds a non-unique database index for lookups by user name; Size(100) limits the
        /// column to 100 characters.
        /// </summary>
        [Indexed, Size(100)]
        public string UserName
        {
            get { return _userName; }
            set { SetPropertyValue("UserName", ref _userName, value); }
        }

        string _applicationName;
        [Size(100)]
        public string ApplicationName
        {
            get { return _applicationName; }
            set { SetPropertyValue("ApplicationName", ref _applicationName, value); }
        }

        string _email;
        [Size(128)]
        public string Email
        {
            get { return _email; }
            set { SetPropertyValue("Email", ref _email, value); }
        }

        string fComment;
        /// <summary>
        /// SizeAttribute.Unlimited maps Comment to an unbounded text column instead of a
        /// fixed-length one.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Comment
        {
            get { return fComment; }
            set { SetPropertyValue("Comment", ref fComment, value); }
        }

        string _password;
        /// <summary>
        /// Size(128) caps whatever string is stored here at 128 characters in the column.
        /// </summary>
        [Size(128)]
        public string Password
        {
            get { return _password; }
            set { SetPropertyValue("Password", ref _password, value); }
        }

        string _passwordQuestion;
        [Size(100)]
        public string PasswordQuestion
        {
            get { return _passwordQuestion; }
            set { SetPropertyValue("PasswordQuestion", ref _passwordQuestion, value); }
        }

        string _passwordAnswer;
        [Size(100)]
        public string PasswordAnswer
        {
            get { return _passwordAnswer; }
            set { SetPropertyValue("PasswordAnswer", ref _passwordAnswer, value); }
        }

        bool _isApproved;
        public bool IsApproved
        {
            get { return _isApproved; }
            set { SetPropertyValue("IsApproved", ref _isApproved, value); }
        }

        DateTime _lastActivityDate;
        public DateTime LastActivityDate
        {
            get { return _lastActivityDate; }
            set { SetPropertyValue("LastActivityDate", ref _lastActivityDate, value); }
        }

        DateTime _lastLoginDate;
        public DateTime LastLoginDate
        {
            get { return _lastLoginDate; }
            set { SetPropertyValue("LastLoginDate", ref _lastLoginDate, value); }
        }

        DateTime _lastPasswordChangedDate;
        public DateTime LastPasswordChangedDate
        {
            get { return _lastPasswordChangedDate; }
            set { SetPropertyValue("LastPasswordChangedDate", ref _lastPasswordChangedDate, value); }
        }

        DateTime _creationDate;
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { SetPropertyValue("CreationDate", ref _creationDate, value); }
        }

        bool _isOnLine;
        public bool IsOnLine
        {
            get { return _isOnLine; }
            set { SetPropertyValue("IsOnLine", ref _isOnLine, value); }
        }

        bool _isLockedOut;
        public bool IsLockedOut
        {
            get { return _isLockedOut; }
            set { SetPropertyValue("IsLockedOut", ref _isLockedOut, value); }
        }

        DateTime _lastLockedOutDate;
        public DateTime LastLockedOutDate
        {
            get { return _lastLockedOutDate; }
            set { SetPropertyValue("LastLockedOutDate", ref _lastLockedOutDate, value); }
        }

        private int _failedPasswordAttemptCount;
        public int FailedPasswordAttemptCount
        {
            get { return _failedPasswordAttemptCount; }
            set { SetPropertyValue("FailedPasswordAttemptCount", ref _failedPasswordAttemptCount, value); }
        }

        DateTime _failedPasswordAttemptWindowStart;
        public DateTime FailedPasswordAttemptWindowStart
        {
            get { return _failedPasswordAttemptWindowStart; }
            set { SetPropertyValue("FailedPasswordAttemptWindowStart", ref _failedPasswordAttemptWindowStart, value); }
        }

        int _failedPasswordAnswerAttemptCount;
        public int FailedPasswordAnswerAttemptCount
        {
            get { return _failedPasswordAnswerAttemptCount; }
            set { SetPropertyValue("FailedPasswordAnswerAttemptCount", ref _failedPasswordAnswerAttemptCount, value); }
        }

        DateTime _failedPasswordAnswerAttemptWindowStart;
        public DateTime FailedPasswordAnswerAttemptWindowStart
        {
            get { return _failedPasswordAnswerAttemptWindowStart; }
            set { SetPropertyValue("FailedPasswordAnswerAttemptWindowStart", ref _failedPasswordAnswerAttemptWindowStart, value); }
        }

        string fNombre;
        [Size(100)]
        public string Nombre
        {
            get { return fNombre; }
            set { SetPropertyValue("Nombre", ref fNombre, value); }
        }

        string fDireccion;
        [Size(100)]
        public string Direccion
        {
            get { return fDireccion; }
            set { SetPropertyValue("Direccion", ref fDireccion, value); }
        }

        string fTelefono;
        [Size(100)]
        public string Telefono
        {
            get { return fTelefono; }
            set { SetPropertyValue("Phone", ref fTelefono, value); }
        }

        /// <summary>
        /// XPO calls this only for newly created objects, not for objects loaded from the database.
        /// Defaults set here therefore never overwrite stored values.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Association
        /// <summary>
        /// The association name must match the one declared on XpoUsersInRoles, or XPO cannot pair
        /// the two ends of the relation.
        /// </summary>
        [Association("User-Roles", typeof(XpoUsersInRoles))]
        public XPCollection<XpoUsersInRoles> Roles
        {
            get
            {
                // The session fills the collection on first access; adding or removing items
                // changes the user's role links, and those changes persist when the session saves.
                return GetCollection<XpoUsersInRoles>("Roles");
            }
        }
        #endregion
    }
}
