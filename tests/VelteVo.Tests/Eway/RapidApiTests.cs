/*
 * Exercises the Rapid API client in VelteVo.EwayAPI.SecurePayment against StandIns.Eway:
 * shared-page access codes, direct and token payments, customer lookup, capture, refund,
 * cancellation, response-code text and message validation. The helpers build amounts in cents.
 * CreateAccessCode validates and sends a shared-page request, NewTokenCustomer reads back the
 * token customer that request created, and TokenPayment builds a recurring direct payment against
 * that token. Raw responses become a ServerResponseState through SetServerResponseToMessage or
 * EwayServerResponseMessageHandler. Tests check that state together with DetailErrorMessage.
 */
using System;
using VelteVo.EwayAPI.SecurePayment;
using VelteVo.EwayAPI.SecurePayment.Helper;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;
using Xunit;

namespace VelteVo.Tests.Eway
{
    [Collection("stand-ins")]
    public class RapidApiTests
    {
        private readonly PaymentFactory providers = PaymentFactory.SetupProviders();
        private readonly SecurePaymentManagerService manager = new SecurePaymentManagerService(PaymentFactory.SetupProviders());

        public RapidApiTests()
        {
            StandIns.Eway.Approve = true;
        }

        /// <summary>
        /// The message is validated before sending, so a bad message throws here rather than
        /// reaching the gateway. SetServerResponseToMessage fills PaymentStatus, which callers
        /// read.
        /// </summary>
        private SendPaymentResponsiveResponse CreateAccessCode(Method method, int cents)
        {
            var message = new SendPaymentReponsiveMessage { Method = method, RedirectUrl = "http://localhost/done", CancelUrl = "http://localhost/cancel" };
            message.Customer.Title = "Ms.";
            message.Customer.FirstName = "Jo";
            message.Customer.LastName = "Citizen";
            message.Customer.Country = "AU";
            message.Payment.TotalAmount = cents;
            message.Payment.CurrencyCode = "AUD";
            ResponsivePaymentMessageValidator.ValidateMessage(message);
            var response = providers.SharedPageProvider.SendPayment<SendPaymentReponsiveMessage, SendPaymentResponsiveResponse>(
                providers.Settings.SharedPaymentGetAccessCodeURL, message);
            response.SetServerResponseToMessage();
            return response;
        }

        private long NewTokenCustomer()
        {
            // .Value throws if the read-back payment carries no token customer.
            return manager.GetPayment(CreateAccessCode(Method.TokenPayment, 100).AccessCode).Request.TokenCustomerID.Value;
        }

        private static DirectPaymentMessageInput TokenPayment(long token, int cents, Method method = Method.ProcessPayment)
        {
            // A Recurring transaction carrying only the token ID, with no card details.
            var message = new DirectPaymentMessageInput { Method = method, TransactionType = TransactionType.Recurring };
            message.Customer.TokenCustomerID = token;
            message.Payment.TotalAmount = cents;
            message.Payment.CurrencyCode = "AUD";
            return message;
        }

        [Fact]
        public void SharedPageAccessCodeIsCreatedThenItsPaymentRead()
        {
            var created = CreateAccessCode(Method.TokenPayment, 4500);
            Assert.Equal(ServerResponseState.Success, created.PaymentStatus);
            Assert.NotEmpty(created.SharedPaymentUrl);

            var result = manager.GetPayment(created.AccessCode);
            Assert.Null(result.Error);
            // Reading a payment back reports Server_Success, a different member from the Success
            // given when the access code was created.
            Assert.Equal(ServerResponseState.Server_Success, result.Request.PaymentStatus);
            Assert.Equal(4500, result.Request.TotalAmount);
            Assert.True(result.Request.TokenCustomerID > 0);
        }

        [Fact]
        public void DirectTokenPaymentIsApprovedOrDeclined()
        {
            long token = NewTokenCustomer();
            var approved = manager.SendDirectPayment(TokenPayment(token, 2500));
            Assert.Equal(ServerResponseState.Success, approved.PaymentStatus);
            Assert.True(approved.TransactionStatus.Value);
            Assert.True(approved.TransactionID > 0);
            Assert.Equal(2500, approved.TotalAmount);

            StandIns.Eway.Approve = false;
            var declined = manager.SendDirectPayment(TokenPayment(token, 2500));
            // A decline is still a normal response: PaymentStatus Fail, TransactionStatus false,
            // and the text in DetailErrorMessage.
            Assert.Equal(ServerResponseState.Fail, declined.PaymentStatus);
            Assert.False(declined.TransactionStatus.Value);
            Assert.Contains("Do Not Honour", declined.DetailErrorMessage);

            StandIns.Eway.Approve = true;
            var card = new DirectPaymentMessageInput { Method = Method.ProcessPayment, TransactionType = TransactionType.Purchase };
            card.Customer.CardDetails = new CardDetail { Name = "Jo Citizen", Number = "4444333322221111", ExpiryMonth = "12", ExpiryYear = "30", CVN = "012" };
            card.Payment.TotalAmount = 900;
            card.Payment.CurrencyCode = "AUD";
            Assert.Equal(ServerResponseState.Success, manager.SendDirectPayment(card).PaymentStatus);

            // UpdateTokenCustomer with amount 0 and non-ASCII names checks that the names survive
            // the round trip unchanged.
            var renamed = TokenPayment(token, 0, Method.UpdateTokenCustomer);
            renamed.Customer.Title = "Ms.";
            renamed.Customer.FirstName = "Zoë";
            renamed.Customer.LastName = "Müller";
            renamed.Customer.Country = "AU";
            Assert.Equal("Zoë", manager.SendDirectPayment(renamed).Customer.FirstName);

            var channel = new WebTransportPaymentProvider();
            var request = channel.CreateWebRequest(providers.Settings.DirectPaymentTransactionURL);
            request.Method = "POST";
            // Basic authorisation is the Base64 of "KeyAPI:Password". This path bypasses the
            // providers, and the raw response text is checked directly.
            request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(providers.Settings.KeyAPI + ":" + providers.Settings.Password)));
            Assert.Contains("\"TotalAmount\": 700", channel.SendWebRequest(request, Utility.SerializeObjectToJSON(TokenPayment(token, 700))));
        }

        [Fact]
        public void TokenCustomerIsLookedUp()
        {
            long token = NewTokenCustomer();
            var found = providers.SharedPageProvider.GetCustomer(providers.Settings.URL, token);
            Assert.Equal("Citizen", Assert.Single(found.Customers).LastName);

            var missing = providers.SharedPageProvider.GetCustomer(providers.Settings.URL, token + 1);
            // An unknown token gives error code V6040 in the response rather than an exception.
            Assert.Equal("V6040", missing.Error);
            // A null token is rejected with ArgumentException before any request is made.
            Assert.Throws<ArgumentException>(() => providers.SharedPageProvider.GetCustomer(providers.Settings.URL, null));
            // An unreachable host fills Error instead of throwing.
            Assert.NotEmpty(providers.SharedPageProvider.GetCustomer("http://localhost:1", token).Error);
            Assert.NotEmpty(providers.SharedPageProvider.GetPayment("http://localhost:1", "AC1").Error);
        }

        [Fact]
        public void AuthorisationIsCapturedOrCancelledAndPaymentRefunded()
        {
            long token = NewTokenCustomer();
            var provider = providers.SharedPageProvider;
            var authorised = manager.SendDirectPayment(TokenPayment(token, 3000, Method.Authorise));
            Assert.Equal(ServerResponseState.Success, authorised.PaymentStatus);

            // The capture is keyed on the authorisation's TransactionID and takes the full 3000
            // cents.
            var capture = new CaptureRequest(authorised.TransactionID.Value);
            capture.Payment.TotalAmount = 3000;
            var captured = provider.Capture(providers.Settings.CaptureURL, capture);
            captured.SetServerResponseToMessage();
            Assert.Equal(ServerResponseState.Success, captured.PaymentStatus);

            // A partial refund of 1000 out of the 3000 captured. It is validated before being sent
            // against the captured transaction.
            var refund = new RefundRequest { Refund = new Refund { TotalAmount = 1000 } };
            RefundMessageValidator.ValidateMessage(refund);
            var refunded = provider.Refund(providers.Settings.URL, captured.TransactionID.Value, refund);
            Assert.Equal(ServerResponseState.Success, refunded.PaymentStatus);

            var other = manager.SendDirectPayment(TokenPayment(token, 900, Method.Authorise));
            // A second authorisation is cancelled by its TransactionID instead of being captured.
            var cancel = new CancellationRequest(other.TransactionID.Value);
            CancellationMessageValidator.ValidateMessage(cancel);
            var cancelled = provider.Cancel(providers.Settings.CancellationURL, cancel);
            cancelled.SetServerResponseToMessage();
            Assert.Equal(ServerResponseState.Success, cancelled.PaymentStatus);
        }

        [Fact]
        public void ResponseAndMessageCodesGiveTextAndState()
        {
            ServerResponseState state;
            Assert.Equal("Transaction Approved", EwayServerResponseMessageHandler.GetResponseCode("00", out state));
            Assert.Equal(ServerResponseState.Success, state);
            Assert.Equal("Do Not Honour", EwayServerResponseMessageHandler.GetResponseCode("05", out state));
            Assert.Equal(ServerResponseState.Fail, state);
            Assert.Equal("Honour With Identification", EwayServerResponseMessageHandler.GetMessageCode("A2008", out state));
            Assert.Equal(ServerResponseState.Success, state);
            Assert.Equal("Invalid Payment CurrencyCode", EwayServerResponseMessageHandler.GetMessageCode("V6015", out state));
            Assert.Equal(ServerResponseState.Fail, state);
            Assert.Equal("Unsupported error code", EwayServerResponseMessageHandler.GetMessageCode("X1", out state));
            Assert.Equal(string.Empty, EwayServerResponseMessageHandler.GetMessageCode(null, out state));

            var failed = new RefundResponse { ResponseCode = "51", Errors = "V6150,V6151" };
            EwayServerResponseMessageHandler.GetServerResponse(failed);
            Assert.Equal(ServerResponseState.Fail, failed.PaymentStatus);
            // The texts are concatenated with no separator, in order: response code 51, then
            // V6150, then V6151.
            Assert.Equal("Insufficient FundsInvalid Refund AmountRefund amount greater than original transaction", failed.DetailErrorMessage);

            // Any V-prefixed error forces Fail, even when TransactionStatus is true and the
            // response message is an approval code.
            var errors = new CoreMesageResponse { TransactionStatus = true, ResponseMessage = "A2000", Errors = "V6011,V6015" };
            errors.SetServerResponseToMessage();
            Assert.Equal(ServerResponseState.Fail, errors.PaymentStatus);
            Assert.Contains("Invalid Payment TotalAmount", errors.DetailErrorMessage);

            var approved = new CoreMesageResponse { TransactionStatus = true };
            approved.SetServerResponseToMessage();
            Assert.Equal(ServerResponseState.Success, approved.PaymentStatus);
            // A trailing A-prefixed code in Errors does not turn a failed transaction into a
            // success.
            var lastApproves = new CoreMesageResponse { TransactionStatus = false, Errors = "V6011,A2000" };
            lastApproves.SetServerResponseToMessage();
            Assert.Equal(ServerResponseState.Fail, lastApproves.PaymentStatus);
            var refundErrors = new RefundResponse { Errors = "V6150,A2000" };
            // GetServerResponse returns the response it updated, so its state can be read inline.
            Assert.Equal(ServerResponseState.Fail, EwayServerResponseMessageHandler.GetServerResponse(refundErrors).PaymentStatus);
        }

        [Fact]
        public void ValidatorsRefuseBadMessages()
        {
            // Assert.Throws matches the exact type. The direct validator throws ArgumentException
            // for null and plain Exception for a bad message, so changing either type breaks these
            // tests.
            Assert.Throws<ArgumentException>(() => DirectPaymentMessageValidator.ValidateMessage(null));
            // Rejected in turn: token 0, amount 0, a TokenPayment sent as a Purchase, a non-AUD
            // currency, and creating a token customer without a country.
            Assert.Throws<Exception>(() => DirectPaymentMessageValidator.ValidateMessage(TokenPayment(0, 100)));
            Assert.Throws<Exception>(() => DirectPaymentMessageValidator.ValidateMessage(TokenPayment(7, 0)));
            var purchase = TokenPayment(7, 100, Method.TokenPayment);
            purchase.TransactionType = TransactionType.Purchase;
            Assert.Throws<Exception>(() => DirectPaymentMessageValidator.ValidateMessage(purchase));
            var currency = TokenPayment(7, 100);
            currency.Payment.CurrencyCode = "EUR";
            Assert.Throws<Exception>(() => DirectPaymentMessageValidator.ValidateMessage(currency));
            var noCountry = TokenPayment(7, 100, Method.CreateTokenCustomer);
            noCountry.Customer.Title = "Ms.";
            noCountry.Customer.FirstName = "Jo";
            noCountry.Customer.LastName = "Citizen";
            Assert.StartsWith("When creating or updating customer token, customer country code is required.",
                Assert.Throws<Exception>(() => DirectPaymentMessageValidator.ValidateMessage(noCountry)).Message);

            var shared = new SendPaymentReponsiveMessage { Method = Method.CreateTokenCustomer };
            shared.Payment.TotalAmount = 100;
            // The shared-page validator throws ApplicationException, both for CreateTokenCustomer
            // and for a zero amount.
            Assert.Throws<ApplicationException>(() => ResponsivePaymentMessageValidator.ValidateMessage(shared));
            shared.Method = Method.ProcessPayment;
            shared.Payment.TotalAmount = 0;
            Assert.Throws<ApplicationException>(() => ResponsivePaymentMessageValidator.ValidateMessage(shared));

            // Cancellation needs a non-zero transaction ID. A refund needs a Refund body with a
            // non-negative amount.
            Assert.Throws<ArgumentException>(() => CancellationMessageValidator.ValidateMessage(new CancellationRequest(0)));
            Assert.Throws<ArgumentException>(() => RefundMessageValidator.ValidateMessage(new RefundRequest()));
            Assert.Throws<ArgumentException>(() => RefundMessageValidator.ValidateMessage(new RefundRequest { Refund = new Refund { TotalAmount = -1 } }));
        }
    }
}
