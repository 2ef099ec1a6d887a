/*
 * Stores named templates through XPO, holding each template both as raw bytes and as HTML text.
 * The unique, 100-character Name blocks duplicate names when the session commits.
 */
namespace Marketing.BO
{
    using Shared;
    using DevExpress.Xpo;

    public class Templates : XPObject
    {
        private string name;
        private byte[] template;
        private string codeHtml;

        public Templates()
        {
        }

        /// <summary>
        /// Binds the new object to the given session, which tracks its changes and saves it.
        /// </summary>
        public Templates(Session session) : base(session)
        {
        }

        /// <summary>
        /// Runs only for newly created objects, not ones loaded from the database, so defaults
        /// belong here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Indexed(Unique=true), Size(100)]
        public string Name
        {
            get => 
                this.name;
            set
            {
                bool changed = base.SetPropertyValue<string>(StringResources.ReadString(0x1018), ref this.name, value);
            }
        }

        public byte[] Template
        {
            get => 
                this.template;
            set
            {
                base.SetPropertyValue<byte[]>(StringResources.ReadString(0x5ad4), ref this.template, value);
            }
        }

        /// <summary>
        /// Size(-1) lets HTML of any length be stored.
        /// </summary>
        [Size(-1)]
        public string CodeHtml
        {
            get => 
                this.codeHtml;
            set
            {
                bool changed = base.SetPropertyValue<string>(StringResources.ReadString(0x5ae5), ref this.codeHtml, value);
            }
        }
    }
}
