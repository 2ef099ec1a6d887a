/*
 * Persistent XPO classes for campaigns. A Campaign owns its CampaignImage rows through the
 * "Campaign-Images" association, and it reaches UserInterest rows through CampaignInterestDet
 * links in the "Campaign-Interests" association. Every stored property writes through
 * SetPropertyValue, so XPO tracks the change for the next commit. The image properties are
 * delayed: they are fetched only on first read and converted by ImageValueConverter.
 * AfterConstruction gives a new campaign its starting dates and limit.
 */
using System;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace MarketingBO
{
    /// <summary>
    /// A marketing campaign: its texts, dates, limit, group, main image, further images and the
    /// interests of the customers it is meant for.
    /// </summary>
    public class Campaign : XPObject
    {
        public Campaign() { }
        /// <summary>
        /// Binding the object to a session makes it load and save within that session or unit of
        /// work.
        /// </summary>
        public Campaign(Session session) : base(session) { }

        /// <summary>
        /// XPO calls this for newly created objects, not for ones loaded from the database, so
        /// stored dates and limits are never overwritten. The backing fields are set directly, so
        /// these defaults are not reported as user changes.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Both dates start at today's midnight; for example, a campaign created in the
            // afternoon still gets a DateStart at 00:00 of that day.
            _DateStart = _DateEnd = DateTime.Today;
            _CampaignLimit = CampaignLimit.Always;
        }

        private string _Name;
        /// <summary>
        /// Size sets the length of the column XPO creates for this property.
        /// </summary>
        [Size(100)]
        public string Name { get { return _Name; } set { SetPropertyValue("Name", ref _Name, value); } }

        private string _Title;
        [Size(200)]
        public string Title { get { return _Title; } set { SetPropertyValue("Title", ref _Title, value); } }

        private string _Description;
        /// <summary>
        /// Unlimited maps the text to a column type with no fixed length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Description { get { return _Description; } set { SetPropertyValue("Description", ref _Description, value); } }

        private DateTime _DateStart;
        public DateTime DateStart { get { return _DateStart; } set { SetPropertyValue("DateStart", ref _DateStart, value); } }

        private DateTime _DateEnd;
        public DateTime DateEnd { get { return _DateEnd; } set { SetPropertyValue("DateEnd", ref _DateEnd, value); } }

        private CampaignLimit _CampaignLimit;
        public CampaignLimit CampaignLimit { get { return _CampaignLimit; } set { SetPropertyValue("CampaignLimit", ref _CampaignLimit, value); } }

        private int _Rating;
        public int Rating { get { return _Rating; } set { SetPropertyValue("Rating", ref _Rating, value); } }

        private GroupCampaign _GroupCamp;
        /// <summary>
        /// Stored as a reference to the GroupCampaign row's key; no association is declared, so
        /// GroupCampaign has no collection back to its campaigns.
        /// </summary>
        public GroupCampaign GroupCamp { get { return _GroupCamp; } set { SetPropertyValue("GroupCamp", ref _GroupCamp, value); } }

        private string _MessageSMS;
        /// <summary>
        /// The SMS text column holds at most 160 characters.
        /// </summary>
        [Size(160)]
        public string MessageSMS { get { return _MessageSMS; } set { SetPropertyValue("MessageSMS", ref _MessageSMS, value); } }

        private string _NameAudio;
        [Size(255)]
        public string NameAudio { get { return _NameAudio; } set { SetPropertyValue("NameAudio", ref _NameAudio, value); } }

        private string _NameVideo;
        [Size(255)]
        public string NameVideo { get { return _NameVideo; } set { SetPropertyValue("NameVideo", ref _NameVideo, value); } }

        private bool _VideoUploaded;
        public bool VideoUploaded { get { return _VideoUploaded; } set { SetPropertyValue("VideoUploaded", ref _VideoUploaded, value); } }

        private string _URLVideo;
        [Size(SizeAttribute.Unlimited)]
        public string URLVideo { get { return _URLVideo; } set { SetPropertyValue("URLVideo", ref _URLVideo, value); } }

        private string _Html5CanvasLocalWebPage;
        [Size(SizeAttribute.Unlimited)]
        public string Html5CanvasLocalWebPage { get { return _Html5CanvasLocalWebPage; } set { SetPropertyValue("Html5CanvasLocalWebPage", ref _Html5CanvasLocalWebPage, value); } }

        private string _Html5CanvasRemoteWebPage;
        [Size(SizeAttribute.Unlimited)]
        public string Html5CanvasRemoteWebPage { get { return _Html5CanvasRemoteWebPage; } set { SetPropertyValue("Html5CanvasRemoteWebPage", ref _Html5CanvasRemoteWebPage, value); } }

        /// <summary>
        /// No backing field is used: the value lives in XPO's delayed holder under the name
        /// "MainImage", which must equal the property name. The image bytes are read only when this
        /// getter first runs.
        /// </summary>
        [Delayed, ValueConverter(typeof(ImageValueConverter))]
        public Image MainImage { get { return GetDelayedPropertyValue<Image>("MainImage"); } set { SetDelayedPropertyValue<Image>("MainImage", value); } }

        private string _PhotoID;
        [Size(25)]
        public string PhotoID { get { return _PhotoID; } set { SetPropertyValue("PhotoID", ref _PhotoID, value); } }

        private string _PhotoUrl;
        [Size(SizeAttribute.Unlimited)]
        public string PhotoUrl { get { return _PhotoUrl; } set { SetPropertyValue("PhotoUrl", ref _PhotoUrl, value); } }

        /// <summary>
        /// The association name must match the one on CampaignImage.Campaign. Adding an image to
        /// this collection sets that image's Campaign, and GetCollection must be given this
        /// property's name.
        /// </summary>
        [Association("Campaign-Images", typeof(CampaignImage))]
        public XPCollection<CampaignImage> Images { get { return GetCollection<CampaignImage>("Images"); } }

        /// <summary>
        /// Each CampaignInterestDet row in this collection links this campaign to one UserInterest.
        /// </summary>
        [Association("Campaign-Interests", typeof(CampaignInterestDet))]
        public XPCollection<CampaignInterestDet> Interests { get { return GetCollection<CampaignInterestDet>("Interests"); } }
    }

    /// <summary>One further image of a campaign, with the id and address it got when uploaded.</summary>
    public class CampaignImage : XPObject
    {
        public CampaignImage() { }
        public CampaignImage(Session session) : base(session) { }

        private Campaign _Campaign;
        /// <summary>
        /// This is the reference end of "Campaign-Images"; setting it adds the image to that
        /// campaign's Images collection.
        /// </summary>
        [Association("Campaign-Images")]
        public Campaign Campaign { get { return _Campaign; } set { SetPropertyValue("Campaign", ref _Campaign, value); } }

        private string _Title;
        [Size(200)]
        public string Title { get { return _Title; } set { SetPropertyValue("Title", ref _Title, value); } }

        private string _Description;
        [Size(SizeAttribute.Unlimited)]
        public string Description { get { return _Description; } set { SetPropertyValue("Description", ref _Description, value); } }

        /// <summary>
        /// Loaded on demand like Campaign.MainImage, under the stored name "Image".
        /// </summary>
        [Delayed, ValueConverter(typeof(ImageValueConverter))]
        public Image Image { get { return GetDelayedPropertyValue<Image>("Image"); } set { SetDelayedPropertyValue<Image>("Image", value); } }

        private string _PhotoID;
        [Size(25)]
        public string PhotoID { get { return _PhotoID; } set { SetPropertyValue("PhotoID", ref _PhotoID, value); } }

        private string _Url;
        [Size(SizeAttribute.Unlimited)]
        public string Url { get { return _Url; } set { SetPropertyValue("Url", ref _Url, value); } }
    }

    /// <summary>Links a campaign to one interest of the customers it targets.</summary>
    public class CampaignInterestDet : XPObject
    {
        public CampaignInterestDet() { }
        public CampaignInterestDet(Session session) : base(session) { }

        private Campaign _Campaign;
        /// <summary>
        /// The reference end of "Campaign-Interests", paired with Campaign.Interests.
        /// </summary>
        [Association("Campaign-Interests")]
        public Campaign Campaign { get { return _Campaign; } set { SetPropertyValue("Campaign", ref _Campaign, value); } }

        private UserInterest _Interest;
        /// <summary>
        /// A plain reference with no association, so a UserInterest does not list the campaigns
        /// that target it.
        /// </summary>
        public UserInterest Interest { get { return _Interest; } set { SetPropertyValue("Interest", ref _Interest, value); } }
    }

    /// <summary>An interest customers may have and campaigns may target.</summary>
    public class UserInterest : XPObject
    {
        public UserInterest() { }
        public UserInterest(Session session) : base(session) { }

        private string _Name;
        /// <summary>
        /// An interest name holds at most 50 characters, and its description at most 500.
        /// </summary>
        [Size(50)]
        public string Name { get { return _Name; } set { SetPropertyValue("Name", ref _Name, value); } }

        private string _Description;
        [Size(500)]
        public string Description { get { return _Description; } set { SetPropertyValue("Description", ref _Description, value); } }
    }
}
