/*
 * Wraps one free-form string value, used in the option lists of requests and responses.
 */
namespace VelteVo.EwayAPI.SecurePayment
{
    public class Option
    {
        private string _Value;
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }
}
