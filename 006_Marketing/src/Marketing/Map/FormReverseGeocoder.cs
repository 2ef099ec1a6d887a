using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NetServ.Net.Json;
using Shared;
using SolleVik.Core;
using SolleVik.Core.GMap;
using SolleVik.WinForms;

namespace Marketing.Map
{
    /// <summary>
    /// Reverse geocoding on the map window: each click on the map asks the geocoding service that
    /// FormFindAddress uses for the addresses at that point and lists them. Escape or closing ends it.
    /// </summary>
    public class FormReverseGeocoder : MapClickToolForm
    {
        readonly MemoEdit addresses = new MemoEdit { Dock = DockStyle.Fill };

        public FormReverseGeocoder() : base("Reverse geocoding")
        {
            ClientSize = new System.Drawing.Size(420, 240);
            Controls.Add(addresses);
        }

        /// <summary>Runs the click action on the map window's commander and shows the list beside the map.</summary>
        public void EnterDialog()
        {
            RunBesideMap(Cursors.Hand);
        }

        protected override void OnMapClick(MouseEventArgs2D e)
        {
            // PointReal holds longitude in X and latitude in Y.
            string url = string.Format(CultureInfo.InvariantCulture,
                "http://maps.googleapis.com/maps/api/geocode/json?latlng={0},{1}&language={2}&sensor=false",
                e.PointReal.Y, e.PointReal.X, Singleton<GMaps>.Instance.LanguageStr);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = Singleton<GMaps>.Instance.UserAgent;
            request.Timeout = Singleton<GMaps>.Instance.Timeout;
            request.KeepAlive = false;
            var text = new StringBuilder();
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    JsonObject root = new JsonParser(reader, true).ParseObject();
                    if (root.ContainsKey("results"))
                        foreach (IJsonType result in (JsonArray)root["results"])
                            if (((JsonObject)result).ContainsKey("formatted_address"))
                                text.AppendLine(((JsonString)((JsonObject)result)["formatted_address"]).Value);
                }
            }
            catch (WebException ex)
            {
                text.AppendLine(ex.Message);
            }
            addresses.Text = text.ToString();
        }
    }
}
