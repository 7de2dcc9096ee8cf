/*
 * Defines serializable records for a booking and its billable items, plus an empty payment record.
 * A BookingInfo carries its client's account number and name and a list of BillableItemInfo
 * entries. Each entry keeps every value as text, including prices, day counts and dates.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Componax.ExtensionMethods;

namespace VelteVo.Accounts.Data
{
    [Serializable()]
    public class BookingInfo
    {
        private string _bookingNumber;
        public string BookingNumber
        {
            get { return _bookingNumber; }
            set { _bookingNumber = value; }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private string _clientAccountNumber;
        public string ClientAccountNumber
        {
            get { return _clientAccountNumber; }
            set { _clientAccountNumber = value; }
        }

        private string _clientAccountName;
        public string ClientAccountName
        {
            get { return _clientAccountName; }
            set { _clientAccountName = value; }
        }

        /// <summary>
        /// Stays null until a caller assigns a list, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<BillableItemInfo> _items;
        public List<BillableItemInfo> Items
        {
            get { return _items; }
            set { _items = value; }
        }
    }
    [Serializable()]
    public class BillableItemInfo
    {
        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        /// <summary>
        /// Price, NormalPrice, Days and Total are plain strings with no parsing or arithmetic here.
        /// Total is not computed from Price and Days, and nothing here checks that they agree.
        /// </summary>
        private string _price;
        public string Price
        {
            get { return _price; }
            set { _price = value; }
        }
        private string _normalPrice;
        public string NormalPrice
        {
            get { return _normalPrice; }
            set { _normalPrice = value; }
        }

        private string _days;
        public string Days
        {
            get { return _days; }
            set { _days = value; }
        }

        private string _total;
        public string Total
        {
            get { return _total; }
            set { _total = value; }
        }

        private string _fromDate;
        public string FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }
        private string _toDate;
        public string ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }

        /// <summary>
        /// Held as free text rather than as the BillingFrequency enum, so no value range is
        /// enforced.
        /// </summary>
        private string _billingFrequency;
        public string BillingFrequency
        {
            get { return _billingFrequency; }
            set { _billingFrequency = value; }
        }
    }
    /// <summary>
    /// Has no members, so serializing it produces an empty object.
    /// </summary>
    [Serializable()]
    public class PaymentInfo
    {
        
    }
}
