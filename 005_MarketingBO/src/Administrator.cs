namespace MarketingBO {
    public class Administrator : DevExpress.Xpo.XPObject {
        
        private string _Name;
        
        private string _Email;
        
        private string _Password;
        
        /// <summary>
        /// XPO needs a parameterless constructor; the session overload binds the object to a given
        /// session.
        /// </summary>
        public Administrator() {
        }
        
        public Administrator(DevExpress.Xpo.Session session) : 
                base(session) {
        }
        
        /// <summary>
        /// A specific initialization logic such as setting property default values should be placed here. The logic implemented here will be applied each time you create new instances using any XPObject constructor.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [DevExpress.Xpo.SizeAttribute(60)]
        public string Name {
            get {
                return this._Name;
            }
            set {
                // SetPropertyValue raises change notification so XPO knows the object is modified;
                // assigning the field directly would not be saved.
                SetPropertyValue("Name", ref this._Name, value);
            }
        }
        
        [DevExpress.Xpo.SizeAttribute(100)]
        public string Email {
            get {
                return this._Email;
            }
            set {
                SetPropertyValue("Email", ref this._Email, value);
            }
        }
        
        /// <summary>
        /// The column holds at most 30 characters, so whatever is stored here must fit that limit.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(30)]
        public string Password {
            get {
                return this._Password;
            }
            set {
                SetPropertyValue("Password", ref this._Password, value);
            }
        }
    }
}
