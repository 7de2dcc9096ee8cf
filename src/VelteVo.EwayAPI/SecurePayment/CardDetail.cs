/*
 * Plain data holder for one payment card: number, cardholder name, expiry month and year and CVN
 * as strings, with optional integer start date and issue number.
 */
namespace VelteVo.EwayAPI.SecurePayment
{
    public class CardDetail
    {
        public string Number { get; set; }
        public string Name { get; set; }
        public string ExpiryMonth { get; set; }
        public string ExpiryYear { get; set; }
        public int? StartMonth { get; set; }
        public int? StartYear { get; set; }
        public int? IssueNumber { get; set; }
        public string CVN { get; set; }
    }
}
