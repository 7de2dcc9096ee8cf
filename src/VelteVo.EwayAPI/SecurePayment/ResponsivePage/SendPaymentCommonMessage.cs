/*
 * Holds the fields shared by payment requests: customer IP, device, partner and wallet ids, the
 * payment, shipping address, line items, options, method, transaction type and verification flags.
 * Subclasses add the customer and page fields.
 */
using System.Collections.Generic;

namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage
{
    public class SendPaymentCommonMessage
    {
        private string _CustomerIP;
        private string _DeviceID;
        private Payment _Payment;
        private ShippingAddress _ShippingAddress;
        private List<LineItem> _Items;
        private List<Option> _Options;
        private Method _Method;
        public bool VerifyCustomerPhone { get; set; }
        public bool VerifyCustomerEmail { get; set; }
        public bool CustomerReadOnly { get; set; }
        /// <summary>
        /// Only payment, shipping address, items and options are created here, so Items.Add and
        /// Options.Add work at once. Method, TransactionType and the strings keep their default
        /// values until set.
        /// </summary>
        public SendPaymentCommonMessage()
        {
            _ShippingAddress = new ShippingAddress();
            _Items = new List<LineItem>();
            _Options = new List<Option>();
            _Payment = new Payment();
        }

        public string CustomerIP
        {
            get { return _CustomerIP; }
            set { _CustomerIP = value; }
        }

        public Method Method
        {
            get { return _Method; }
            set { _Method = value; }
        }
        public TransactionType TransactionType { get; set; }
        public string DeviceID
        {
            get { return _DeviceID; }
            set { _DeviceID = value; }
        }
        public string PartnerID { get; set; }
        public string ThirdPartyWalletID { get; set; }

        public Payment Payment
        {
            get { return _Payment; }
            set { _Payment = value; }
        }

        public ShippingAddress ShippingAddress
        {
            get { return _ShippingAddress; }
            set { _ShippingAddress = value; }
        }

        /// <summary>
        /// Assigning null replaces the list made in the constructor, and later Add calls on Items
        /// would then fail.
        /// </summary>
        public List<LineItem> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

        public List<Option> Options
        {
            get { return _Options; }
            set { _Options = value; }
        }
    }
}
