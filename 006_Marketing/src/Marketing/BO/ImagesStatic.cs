/*
 * Stores image records through XPO, each with a checksum, a 36-character Guid and a URL of any
 * length. Every setter goes through SetPropertyValue so the session sees the change and saves it.
 * The unique index on CheckSum lets the database turn away a second record with the same checksum.
 */
namespace Marketing.BO
{
    using Shared;
    using DevExpress.Xpo;
    using System;
    using System.Runtime.InteropServices;

    public class ImagesStatic : XPObject
    {
        private string checkSum;
        private string guid;
        private string url;

        public ImagesStatic()
        {
        }

        public ImagesStatic(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Size(-1) lifts the length limit, and committing two objects with an equal CheckSum fails
        /// on the unique index.
        /// </summary>
        [Size(-1), Indexed(Unique=true)]
        public string CheckSum
        {
            get => 
                this.checkSum;
            set
            {
                // SetPropertyValue writes the field only when the value differs and raises change
                // notification; setting the field directly would skip that tracking.
                bool changed = base.SetPropertyValue<string>(StringResources.ReadString(0x5af6), ref this.checkSum, value);
            }
        }

        [Size(0x24)]
        public string Guid
        {
            get => 
                this.guid;
            set
            {
                bool changed = base.SetPropertyValue<string>(StringResources.ReadString(0x5b07), ref this.guid, value);
            }
        }

        [Size(-1)]
        public string URL
        {
            get => 
                this.url;
            set
            {
                bool changed = base.SetPropertyValue<string>(StringResources.ReadString(0x5b10), ref this.url, value);
            }
        }
    }
}
