/*
 * Adds what a hosted responsive payment page needs to the common message: the customer, redirect
 * and cancel urls, logo, header text, language and custom view. The constructor creates an empty
 * customer so its fields can be set directly.
 */
namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage
{
    public class SendPaymentReponsiveMessage : SendPaymentCommonMessage
    {
        private BaseCustomer _Customer;
        private string _RedirectUrl;

        public SendPaymentReponsiveMessage()
        {
            _Customer = new BaseCustomer();
        }
        public BaseCustomer Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        public string RedirectUrl
        {
            get { return _RedirectUrl; }
            set { _RedirectUrl = value; }
        }
        public string CancelUrl { get; set; }

        public string LogoUrl { get; set; }

        public string HeaderText { get; set; }

        public string Language { get; set; }

        /// <summary>
        /// This property and the two Verify flags below hide the same-named base properties, so a
        /// value set through a SendPaymentCommonMessage reference goes to the base storage, not
        /// here.
        /// </summary>
        public bool CustomerReadOnly { get; set; }

        public string CustomView { get; set; }

        public bool VerifyCustomerPhone { get; set; }

        public bool VerifyCustomerEmail { get; set; }
    }
}
