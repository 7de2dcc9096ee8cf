using VelteVo.EwayAPI;
using Xunit;

namespace VelteVo.Tests.Eway
{
    /// <summary>
    /// xUnit runs tests that share a collection name one after another, so tests that flip the
    /// static StandIns flags cannot interleave with each other.
    /// </summary>
    [Collection("stand-ins")]
    public class XmlGatewayTests
    {
        private const string Card = "4444333322221111";
        /// <summary>
        /// A helper with a real customer ID; the refusal test shows that an empty or null ID stops
        /// a live call before anything is sent.
        /// </summary>
        private readonly EWayHelper eway = new EWayHelper("91234567");

        /// <summary>
        /// xUnit builds a fresh instance for every test, so this puts approval back before each one
        /// and undoes the decline test's false.
        /// </summary>
        public XmlGatewayTests()
        {
            StandIns.Eway.Approve = true;
        }

        [Fact]
        public void DirectPaymentFormsReachTheirGatewayAndReturnItsAnswer()
        {
            // Every entry point takes the same amount, card and reference, so the loop below can
            // check all six responses the same way.
            var responses = new[]
            {
                eway.ProcessTestPayment(10.50m, "Jo Citizen", Card, 12, 2030, "INV1"),
                eway.ProcessTestPaymentWithCVN(10.50m, "Jo Citizen", Card, "123", 12, 2030, "INV1"),
                eway.ProcessLivePayment(10.50m, "Jo Citizen", Card, 12, 2030, "INV1"),
                eway.ProcessLivePaymentWithCVN(10.50m, "Jo Citizen", Card, "123", 12, 2030, "INV1"),
                eway.ProcessLivePaymentWithCVN(10.50m, "Jo Citizen", Card, "123", 12, 2030, "INV1", "Jo", "Citizen", "jo@example.com", "1 Main St", "2000", "Listing", "127.0.0.1", "AU"),
                eway.ProcessLivePaymentWithBeagleAndCVN(10.50m, "Jo Citizen", Card, "123", "127.0.0.1", "AU", 12, 2030, "INV1"),
            };
            // Paths line up with the responses by index: test forms go to xmltest pages, CVN forms
            // to gateway_cvn, and the Beagle form to gateway_beagle.
            var paths = new[] { "/gateway/xmltest/testpage.asp", "/gateway_cvn/xmltest/testpage.asp", "/gateway/xmlpayment.asp",
                "/gateway_cvn/xmlpayment.asp", "/gateway_cvn/xmlpayment.asp", "/gateway_beagle/xmlbeagle.asp" };
            for (int i = 0; i < responses.Length; i++)
            {
                Assert.True(responses[i].Status, responses[i].Error);
                Assert.EndsWith(paths[i], responses[i].ProcessingUrl);
                Assert.Equal(10.50m, responses[i].ReturnAmount);
                Assert.Equal("INV1", responses[i].TransactionReference);
                Assert.NotEmpty(responses[i].TransactionNumber);
            }
        }

        [Fact]
        public void PreAuthorisationIsCompletedOnceOrVoided()
        {
            var preAuth = eway.ProcessPreAuthWithCVN(40m, "Jo Citizen", Card, "123", 1, 2031, "INV2");
            Assert.True(preAuth.Status, preAuth.Error);

            // Completing the pre-auth echoes its amount; afterwards a void of the same transaction
            // number must fail, so a pre-auth is settled only once.
            var complete = eway.ProcessAuthComplete(40m, preAuth.TransactionNumber);
            Assert.True(complete.Status, complete.Error);
            Assert.Equal(40m, complete.ReturnAmount);
            Assert.False(eway.ProcessAuthVoid(40m, preAuth.TransactionNumber).Status);

            var other = eway.ProcessPreAuthWithCVN(15m, "Jo Citizen", Card, "123", 1, 2031, "INV3");
            Assert.True(eway.ProcessAuthVoid(15m, other.TransactionNumber).Status);
            // LastXmlRequest holds only the latest request, so these checks read the void just
            // sent: 15m is written as 1500 cents.
            Assert.Contains("<ewayAuthTrxnNumber>" + other.TransactionNumber + "</ewayAuthTrxnNumber>", StandIns.Eway.LastXmlRequest);
            Assert.Contains("<ewayTotalAmount>1500</ewayTotalAmount>", StandIns.Eway.LastXmlRequest);
        }

        [Fact]
        public void LiveCallsWithoutCustomerIdAreRefusedBeforeSending()
        {
            // The error text shows the call is refused before any XML is sent.
            var response = new EWayHelper("").ProcessLivePaymentWithCVN(5m, "Jo", Card, "123", 1, 2031, "INV4");
            Assert.False(response.Status);
            Assert.Equal("eWay Customer ID not specified", response.Error);
            Assert.False(new EWayHelper(null).ProcessAuthComplete(5m, "1").Status);
        }

        [Fact]
        public void DeclineReportsFailureWithoutATransactionNumber()
        {
            StandIns.Eway.Approve = false;
            var declined = eway.ProcessLivePayment(5m, "Jo", Card, 1, 2031, "INV5");
            Assert.False(declined.Status);
            // A decline joins the response code and text with a comma and leaves the transaction
            // number an empty string rather than null.
            Assert.Equal("05,Do Not Honour", declined.Error);
            Assert.Equal("", declined.TransactionNumber);
        }

        [Fact]
        public void RequestXmlCarriesCentsTwoDigitExpiryLimitsAndBeagleFields()
        {
            // Each input sits past a limit: 12.34 becomes 1234 cents, month 3 becomes "03", 2031
            // becomes "31", the seven-digit postcode is cut to six characters, and the five-digit
            // CVN is cut to four.
            eway.ProcessLivePaymentWithCVN(12.34m, "Jo Citizen", Card, "12345", 3, 2031, "INV6", "Jo", "Citizen",
                "jo@example.com", "1 Main St", "2000000", "Listing & more", "127.0.0.1", "AU");
            string xml = StandIns.Eway.LastXmlRequest;
            Assert.Contains("<ewayTotalAmount>1234</ewayTotalAmount>", xml);
            Assert.Contains("<ewayCardExpiryMonth>03</ewayCardExpiryMonth><ewayCardExpiryYear>31</ewayCardExpiryYear>", xml);
            // The @ in the email goes out as [at], and below the & in the description is escaped
            // as &amp;.
            Assert.Contains("<ewayCustomerEmail>jo[at]example.com</ewayCustomerEmail>", xml);
            Assert.Contains("<ewayCustomerPostcode>200000</ewayCustomerPostcode>", xml);
            Assert.Contains("<ewayCVN>1234</ewayCVN>", xml);
            Assert.Contains("Listing &amp; more", xml);

            // The Beagle form places the caller's IP address and billing country next to each
            // other in the request.
            eway.ProcessLivePaymentWithBeagleAndCVN(1m, "Jo", Card, "123", "10.1.2.3", "AU", 3, 2031, "INV7");
            Assert.Contains("<ewayCustomerIPAddress>10.1.2.3</ewayCustomerIPAddress><ewayCustomerBillingCountry>AU</ewayCustomerBillingCountry>", StandIns.Eway.LastXmlRequest);
        }
    }
}
