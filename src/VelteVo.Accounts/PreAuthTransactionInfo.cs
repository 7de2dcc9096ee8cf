/*
 * Holds, as a serializable record, one card transaction through its pre-authorisation, completion
 * and void stages, together with details of the client that made the request. Each stage has its
 * own authorisation code, response code and stored ProcessPaymentResponse. Only the pre-auth
 * timestamp is non-nullable, so the completion and void stages can be left empty. The remaining
 * properties record the booking and billable item, the card holder and network, location and
 * browser data about the client.
 */
using System;
using System.Xml.Serialization;
using System.Linq;

namespace VelteVo.Accounts
{
    [Serializable]
    public class PreAuthTransactionInfo
    {
        public DateTime PreAuthTimestamp
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a record can exist with no completion recorded.
        /// </summary>
        public DateTime? CompleteTimestamp
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable like CompleteTimestamp, so a record can exist with no void recorded.
        /// </summary>
        public DateTime? VoidTimestamp
        {
            get;
            set;
        }

        /// <summary>
        /// Both links are nullable, so a record need not point to a booking or a billable item.
        /// </summary>
        public long? BookingID
        {
            get;
            set;
        }

        public long? BillableItemID
        {
            get;
            set;
        }

        public string CardHolderName
        {
            get;
            set;
        }

        public string CardNumber
        {
            get;
            set;
        }

        public string IPAddress
        {
            get;
            set;
        }

        public string ListingCode
        {
            get;
            set;
        }

        public string PreAuthAuthorisationCode
        {
            get;
            set;
        }

        public string PreAuthResponseCode
        {
            get;
            set;
        }

        public string CompleteAuthorisationCode
        {
            get;
            set;
        }

        public string CompleteResponseCode
        {
            get;
            set;
        }

        public string VoidAuthorisationCode
        {
            get;
            set;
        }

        public string VoidResponseCode
        {
            get;
            set;
        }

        /// <summary>
        /// Savned from eway
        /// </summary>
        public ProcessPaymentResponse PreAuthResponse
        {
            get;
            set;
        }

        /// <summary>
        /// Savned from eway
        /// </summary>
        public ProcessPaymentResponse CompleteResponse
        {
            get;
            set;
        }

        /// <summary>
        /// Savned from eway
        /// </summary>
        public ProcessPaymentResponse VoidResponse
        {
            get;
            set;
        }

        public String ReverseIPAddress
        {
            get;
            set;
        }

        public String GeoIPCountry
        {
            get;
            set;
        }

        public String GeoIPStateProv
        {
            get;
            set;
        }

        public String GeoIPCity
        {
            get;
            set;
        }

        public String GeoIPSuburb
        {
            get;
            set;
        }

        /// <summary>
        /// Holds whole numbers only, so a coordinate with a fractional part must be scaled or
        /// rounded before it is stored here.
        /// </summary>
        public Int64? GeoIPLat
        {
            get;
            set;
        }

        /// <summary>
        /// Same whole-number type as GeoIPLat, so any scaling used for the latitude applies here
        /// too.
        /// </summary>
        public Int64? GeoIPLong
        {
            get;
            set;
        }

        public String UserAgent
        {
            get;
            set;
        }

        public String BrowserFingerprint
        {
            get;
            set;
        }
    }
}
