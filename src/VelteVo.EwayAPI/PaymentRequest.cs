using System;
using System.Text;

namespace VelteVo.EwayAPI
{
	/// <summary>
	/// Direct payment request object, posted to the eWay XML gateway.
	/// </summary>
	[Serializable]
	public class PaymentRequest : PaymentRequestBase
	{
		/// <summary>
		/// Constructor with the card and amount of the transaction.
		/// </summary>
		public PaymentRequest(string customerID, decimal totalAmount, string cardHoldersName, string cardNumber, int expiryMonth, int expiryYear, string invoiceReference)
		{
			EwayCustomerID = customerID;
			// The base setter stores this in whole cents.
			TotalAmount = totalAmount;
			CardHoldersName = cardHoldersName;
			CardNumber = cardNumber;
			// The month is always two digits, e.g. 3 -> "03".
			CardExpiryMonth = expiryMonth.ToString("00");
			// Only the last two digits are kept: 2027 -> "27", 2005 -> "05".
			CardExpiryYear = (expiryYear % 100).ToString("00");
			InvoiceReference = invoiceReference;
		}

		/// <summary>
		/// Customer IP address, for the Beagle fraud check.
		/// </summary>
		public string CustomerIPAddress { get; set; }

		/// <summary>
		/// Customer billing country code, for the Beagle fraud check.
		/// </summary>
		public string CustomerBillingCountry { get; set; }

		/// <summary>
		/// Convert public properties to xml structure.
		/// </summary>
		/// <returns>XML format string.</returns>
		public String ToXml()
		{
			StringBuilder xmlRequest = new StringBuilder("<ewaygateway>");

			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerID", EwayCustomerID));
			// The amount is sent in cents, e.g. 12.34 -> "1234".
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayTotalAmount", TotalAmountCents.ToString()));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCardHoldersName", CardHoldersName));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCardNumber", CardNumber));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCardExpiryMonth", CardExpiryMonth));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCardExpiryYear", CardExpiryYear));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayTrxnNumber", TransactionNumber));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerFirstName", CustomerFirstName));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerLastName", CustomerLastName));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerEmail", CustomerEmail));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerAddress", CustomerAddress));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerPostcode", CustomerPostalCode));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerInvoiceRef", InvoiceReference));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerInvoiceDescription", InvoiceDescription));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCVN", CVN));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayOption1", EwayOption1));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayOption2", EwayOption2));
			xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayOption3", EwayOption3));
			// Both properties default to null, unlike the base fields, which start empty. The pair
			// of nodes is written only when at least one is set, and then both are written.
			if (CustomerIPAddress != null || CustomerBillingCountry != null)
			{
				xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerIPAddress", CustomerIPAddress));
				xmlRequest.Append(AuthorisationActionRequest.CreateNode("ewayCustomerBillingCountry", CustomerBillingCountry));
			}

			xmlRequest.Append("</ewaygateway>");
			return xmlRequest.ToString();
		}
	}

	/// <summary>
	/// Pre-authorisation request: a payment request sent to the authorisation gateway.
	/// </summary>
	[Serializable]
	public class AuthorisationRequest : PaymentRequestBase
	{
	}

	/// <summary>
	/// Request to complete a pre-authorisation.
	/// </summary>
	[Serializable]
	public class AuthorisationCompletionRequest : AuthorisationActionRequest
	{
	}

	/// <summary>
	/// Request to void a pre-authorisation.
	/// </summary>
	[Serializable]
	public class AuthorisationVoidRequest : AuthorisationActionRequest
	{
	}
}
