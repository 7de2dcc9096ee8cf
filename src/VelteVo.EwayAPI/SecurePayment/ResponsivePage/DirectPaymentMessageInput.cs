/*
 * Extends the common payment message with a direct payment customer, created empty so its card
 * details can be filled in without assigning a customer first.
 */
using VelteVo.EwayAPI.SecurePayment;

namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage
{
    public class DirectPaymentMessageInput : SendPaymentCommonMessage
    {
        private DirectPaymentCustomer _Customer = new DirectPaymentCustomer();
        public DirectPaymentCustomer Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

    }
}
