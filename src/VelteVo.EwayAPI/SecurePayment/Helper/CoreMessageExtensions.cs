/*
 * Extension methods that turn a gateway reply into a payment outcome by setting PaymentStatus, and
 * for core replies also TransactionStatus or DetailErrorMessage. The core-reply overload starts
 * from the ResponseMessage code and lets an explicit TransactionStatus and then the ResponseCode
 * override the status. It then folds in each comma-separated code from Errors, looking every code
 * up through EwayServerResponseMessageHandler, where any failing code forces Fail.
 */
using System.Linq;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment.Helper
{
    public static class CoreMessageExtensions
    {
        private const string NewLine = "\n";
        /// <summary>
        /// Marks the reply successful only when both AccessCode and SharedPaymentUrl are non-empty;
        /// otherwise TransactionStatus and PaymentStatus keep their existing values.
        /// </summary>
        public static void SetServerResponseToMessage(this SendPaymentResponsiveResponse message)
        {
            if (!string.IsNullOrEmpty(message.AccessCode) && !string.IsNullOrEmpty(message.SharedPaymentUrl))
            {
                message.TransactionStatus = true;
                message.PaymentStatus = ServerResponseState.Success;
            }
        }

        public static void SetServerResponseToMessage(this CoreMesageResponse message)
        {
            var serverResponseStatus = ServerResponseState.Fail;

            // Starts from the ResponseMessage code, so a reply carrying A2000 already holds
            // Success here; an empty ResponseMessage gives empty text and Fail.
            var detailMessage = EwayServerResponseMessageHandler.GetMessageCode(message.ResponseMessage, out serverResponseStatus);

            // An explicit true TransactionStatus wins over the message code, though a failing
            // error code in Errors can still turn the result to Fail.
            if (message.TransactionStatus.HasValue && message.TransactionStatus.Value)
                serverResponseStatus = ServerResponseState.Success;

            // process reponse code
            if (message.TransactionStatus.HasValue && !message.TransactionStatus.Value)
            {
                // Reached only when TransactionStatus is explicitly false; the response-code
                // lookup overwrites the status, so "08" yields Success while "05" yields Fail.
                if (!string.IsNullOrEmpty(message.ResponseCode))
                {
                    detailMessage = detailMessage + EwayServerResponseMessageHandler.GetResponseCode(message.ResponseCode, out serverResponseStatus);
                }
            }

            GetErrorsInMessage(message, ref serverResponseStatus, ref detailMessage);
            // Replaces any earlier DetailErrorMessage instead of appending to it, and always ends
            // with a newline.
            message.DetailErrorMessage = detailMessage + NewLine;
            message.PaymentStatus = serverResponseStatus;
        }



        /// <summary>
        /// Splits Errors on commas without trimming or dropping empty entries, so "V6011, V6015"
        /// looks up " V6015", and an empty entry from a trailing comma yields empty text with Fail.
        /// </summary>
        private static void GetErrorsInMessage(CoreMesageResponse message,
                                        ref ServerResponseState serverResponseStatus,
                                        ref string detailMessage)
        {
            const char separator = ',';
            if (!string.IsNullOrEmpty(message.Errors))
            {
                var errors = message.Errors.Split(separator);
                if (errors != null && errors.Count() > 0)
                {
                    foreach (var err in errors)
                    {
                        ServerResponseState errorStatus;
                        // Each error text follows a newline, so it starts its own line after the
                        // message and response-code texts.
                        detailMessage = detailMessage + NewLine + EwayServerResponseMessageHandler.GetMessageCode(err, out errorStatus);
                        // Success codes never raise the status, and one failing entry is enough to
                        // set Fail; for example, TransactionStatus true with Errors "V6011" ends
                        // as Fail.
                        if (errorStatus == ServerResponseState.Fail)
                            serverResponseStatus = errorStatus;
                    }
                }
            }
        }

        /// <summary>
        /// Only an explicit true TransactionStatus changes anything; null or false leaves
        /// PaymentStatus at its existing value.
        /// </summary>
        public static void SetServerResponseToMessage(this CancellationResponse message)
        {
            if (message.TransactionStatus.HasValue && message.TransactionStatus.Value)
                message.PaymentStatus = ServerResponseState.Success;
        }

    }
}
