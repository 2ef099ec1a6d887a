/*
 * Persistent XPO class for a customer. Stored properties write through SetPropertyValue; the photo
 * is a delayed image converted by ImageValueConverter. The read-only members ID, FullName,
 * GroupName, GroupDescription, PostalCode, Phone1, Cell and Groups have no fields of their own and
 * are computed from other properties on each read. Interests come from UserInterestDet rows in the
 * "Customer-UserInterestDet" association.
 */
using System;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace MarketingBO
{
    /// <summary>
    /// A customer: contact details, photo, map position, group and interests. Cell, PostalCode,
    /// Phone1, GroupName and GroupDescription read the values that the customer form edits under
    /// CellPhone, ZipCode, Phone and Group.
    /// </summary>
    public class Customer : XPObject
    {
        public Customer() { }
        /// <summary>
        /// Binding the customer to a session makes it load and save within that session or unit of
        /// work.
        /// </summary>
        public Customer(Session session) : base(session) { }

        /// <summary>
        /// Runs only for newly created customers, so the registration time of a loaded customer is
        /// kept.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // DateTime.Now keeps the local time of day, unlike the date-only defaults in Campaign.
            _RegistrationDate = DateTime.Now;
        }

        /// <summary>Shown and searched by the customer form; the same number as Oid.</summary>
        public int ID { get { return Oid; } }

        private string _UserId;
        [Size(50)]
        public string UserId { get { return _UserId; } set { SetPropertyValue("UserId", ref _UserId, value); } }

        private string _Name;
        [Size(100)]
        public string Name { get { return _Name; } set { SetPropertyValue("Name", ref _Name, value); } }

        private string _LastName;
        [Size(100)]
        public string LastName { get { return _LastName; } set { SetPropertyValue("LastName", ref _LastName, value); } }

        /// <summary>
        /// string.Format turns a null part into an empty string, and Trim drops the leftover space.
        /// For example, Name "Ana" with LastName null gives "Ana " and then "Ana"; both null give
        /// "".
        /// </summary>
        public string FullName { get { return string.Format("{0} {1}", Name, LastName).Trim(); } }

        private Group _Group;
        public Group Group { get { return _Group; } set { SetPropertyValue("Group", ref _Group, value); } }

        /// <summary>
        /// Without a group, both values are empty strings rather than null.
        /// </summary>
        public string GroupName { get { return Group != null ? Group.Name : string.Empty; } }
        public string GroupDescription { get { return Group != null ? Group.Description : string.Empty; } }

        private string _CommercialName;
        [Size(100)]
        public string CommercialName { get { return _CommercialName; } set { SetPropertyValue("CommercialName", ref _CommercialName, value); } }

        private string _FiscalName;
        [Size(100)]
        public string FiscalName { get { return _FiscalName; } set { SetPropertyValue("FiscalName", ref _FiscalName, value); } }

        private string _ContacPerson;
        [Size(100)]
        public string ContacPerson { get { return _ContacPerson; } set { SetPropertyValue("ContacPerson", ref _ContacPerson, value); } }

        private string _Address;
        [Size(200)]
        public string Address { get { return _Address; } set { SetPropertyValue("Address", ref _Address, value); } }

        private string _Route;
        [Size(100)]
        public string Route { get { return _Route; } set { SetPropertyValue("Route", ref _Route, value); } }

        private string _Zone2;
        [Size(100)]
        public string Zone2 { get { return _Zone2; } set { SetPropertyValue("Zone2", ref _Zone2, value); } }

        private string _City;
        [Size(60)]
        public string City { get { return _City; } set { SetPropertyValue("City", ref _City, value); } }

        private string _State;
        [Size(60)]
        public string State { get { return _State; } set { SetPropertyValue("State", ref _State, value); } }

        private string _ZipCode;
        [Size(20)]
        public string ZipCode { get { return _ZipCode; } set { SetPropertyValue("ZipCode", ref _ZipCode, value); } }

        /// <summary>
        /// A read-only alias: reading it returns ZipCode, and there is no setter.
        /// </summary>
        public string PostalCode { get { return ZipCode; } }

        private string _Phone;
        [Size(30)]
        public string Phone { get { return _Phone; } set { SetPropertyValue("Phone", ref _Phone, value); } }

        /// <summary>
        /// A read-only alias of Phone.
        /// </summary>
        public string Phone1 { get { return Phone; } }

        private string _Phone2;
        [Size(30)]
        public string Phone2 { get { return _Phone2; } set { SetPropertyValue("Phone2", ref _Phone2, value); } }

        private string _CellPhone;
        [Size(30)]
        public string CellPhone { get { return _CellPhone; } set { SetPropertyValue("CellPhone", ref _CellPhone, value); } }

        /// <summary>
        /// A read-only alias of CellPhone.
        /// </summary>
        public string Cell { get { return CellPhone; } }

        private string _Fax;
        [Size(30)]
        public string Fax { get { return _Fax; } set { SetPropertyValue("Fax", ref _Fax, value); } }

        private string _Interno;
        [Size(30)]
        public string Interno { get { return _Interno; } set { SetPropertyValue("Interno", ref _Interno, value); } }

        private string _Email;
        [Size(128)]
        public string Email { get { return _Email; } set { SetPropertyValue("Email", ref _Email, value); } }

        private string _PreferedContact;
        /// <summary>
        /// No Size attribute is set, so this column takes XPO's default string length.
        /// </summary>
        public string PreferedContact { get { return _PreferedContact; } set { SetPropertyValue("PreferedContact", ref _PreferedContact, value); } }

        /// <summary>
        /// Credit and Balance are decimal, so amounts keep exact decimal digits.
        /// </summary>
        private decimal _Credit;
        public decimal Credit { get { return _Credit; } set { SetPropertyValue("Credit", ref _Credit, value); } }

        private decimal _Balance;
        public decimal Balance { get { return _Balance; } set { SetPropertyValue("Balance", ref _Balance, value); } }

        private int _Age;
        /// <summary>
        /// Age is stored as entered and is not derived from any date.
        /// </summary>
        public int Age { get { return _Age; } set { SetPropertyValue("Age", ref _Age, value); } }

        private string _Gender;
        [Size(20)]
        public string Gender { get { return _Gender; } set { SetPropertyValue("Gender", ref _Gender, value); } }

        private string _Profession;
        [Size(100)]
        public string Profession { get { return _Profession; } set { SetPropertyValue("Profession", ref _Profession, value); } }

        private DateTime _RegistrationDate;
        /// <summary>
        /// Filled at creation by AfterConstruction and still settable afterwards.
        /// </summary>
        public DateTime RegistrationDate { get { return _RegistrationDate; } set { SetPropertyValue("RegistrationDate", ref _RegistrationDate, value); } }

        private double _Latitude;
        /// <summary>
        /// Latitude and Longitude hold the customer's map position as two doubles.
        /// </summary>
        public double Latitude { get { return _Latitude; } set { SetPropertyValue("Latitude", ref _Latitude, value); } }

        private double _Longitude;
        public double Longitude { get { return _Longitude; } set { SetPropertyValue("Longitude", ref _Longitude, value); } }

        /// <summary>
        /// Delayed under the stored name "Photo", which must equal the property name; the bytes are
        /// fetched only on first read.
        /// </summary>
        [Delayed, ValueConverter(typeof(ImageValueConverter))]
        public Image Photo { get { return GetDelayedPropertyValue<Image>("Photo"); } set { SetDelayedPropertyValue<Image>("Photo", value); } }

        private string _PhotoID;
        /// <summary>
        /// PhotoID holds at most 25 characters, while URLPhoto has no length limit.
        /// </summary>
        [Size(25)]
        public string PhotoID { get { return _PhotoID; } set { SetPropertyValue("PhotoID", ref _PhotoID, value); } }

        private string _URLPhoto;
        [Size(SizeAttribute.Unlimited)]
        public string URLPhoto { get { return _URLPhoto; } set { SetPropertyValue("URLPhoto", ref _URLPhoto, value); } }

        /// <summary>
        /// The association name must match the one declared on UserInterestDet's customer
        /// reference, and GetCollection must be given this property's name.
        /// </summary>
        [Association("Customer-UserInterestDet", typeof(UserInterestDet))]
        public XPCollection<UserInterestDet> Interests { get { return GetCollection<UserInterestDet>("Interests"); } }

        /// <summary>The interests under the name the SMS wizard's filters give them (Groups.Group.Oid).</summary>
        public XPCollection<UserInterestDet> Groups { get { return Interests; } }
    }
}
