/*
 * Stores map view preferences through XPO: map type, current zoom and X/Y position, plus an
 * initial latitude, longitude and zoom. Every setter goes through SetPropertyValue so XPO tracks
 * the change. AfterConstruction fills the initial values for newly created objects.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;

namespace MarketingBO
{
    using DevExpress.Xpo;

    public class MapPrefs : XPObject
    {
        private int _MapType;
        public int MapType
        {
            get
            {
                return _MapType;
            }
            set
            {
                SetPropertyValue("MapType", ref _MapType, value);
            }
        }
        private int _Zoom;
        public int Zoom
        {
            get
            {
                return _Zoom;
            }
            set
            {
                SetPropertyValue("Zoom", ref _Zoom, value);
            }
        }
        private double _CurrentPositionX;
        public double CurrentPositionX
        {
            get
            {
                return _CurrentPositionX;
            }
            set
            {
                
                SetPropertyValue("CurrentPositionX", ref _CurrentPositionX, value);
            }
        }
        private double _CurrentPositionY;
        public double CurrentPositionY
        {
            get
            {
                return _CurrentPositionY;
            }
            set
            {
                SetPropertyValue("CurrentPositionY", ref _CurrentPositionY, value);
            }
        }
        private double _InitialLatitude;
        public double InitialLatitude
        {
            get
            {
                return _InitialLatitude;
            }
            set
            {
                SetPropertyValue("InitialLatitude", ref _InitialLatitude, value);
            }
        }
        private double _InitialLongitude;
        public double InitialLongitude
        {
            get
            {
                return _InitialLongitude;
            }
            set
            {
                SetPropertyValue("InitialLongitude", ref _InitialLongitude, value);
            }
        }
        private int _InitialZoom;
        public int InitialZoom
        {
            get
            {
                return _InitialZoom;
            }
            set
            {
                SetPropertyValue("InitialZoom", ref _InitialZoom, value);
            }
        }

        public MapPrefs() { }
        public MapPrefs(Session session) : base(session) { }
        /// <summary>
        /// XPO calls AfterConstruction only when an object is created in code, not when one is
        /// loaded, so these defaults never override stored values. Writing the fields directly
        /// skips SetPropertyValue and so raises no change notification.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Latitude and longitude are kept as plain doubles, and no range check applies to them
            // or to either zoom value.
            _InitialLatitude = 32.52180;
            _InitialLongitude = -117.03210;
            _InitialZoom = 14;
        }
    }
}
