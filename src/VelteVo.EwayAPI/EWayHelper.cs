using System;
using System.IO;
using System.Text;
using System.Net;

namespace VelteVo.EwayAPI
{
	/// <summary>
	/// eWay Payment Solution API Client (.NET) v1.5
	/// The eWay API Client is a simple helper class that processes a payment transaction between a merchant and the eWAY payment gateway.
	/// New in version 1.5 adds support for accessing eWAY Pre-Authorisation (Direct Client/Server Pre-Authorisation) transactions.
	/// </summary>
	public class EWayHelper
	{
		/// <summary>
		/// Test gateway calls send this fixed ID instead of customerID, so the test methods work
		/// without a configured customer ID.
		/// </summary>
		const string testID = "87654321";

		private string customerID;
		private int connectionTimeout;

		/// <summary>
		/// Initializes a new instance of the <see cref="EWayHelper"/> class.
		/// </summary>
		/// <param name="customerID">The customer ID.</param>

		public EWayHelper(string customerID)
		{
			this.customerID = customerID;
			// Default of 36000 ms (36 seconds), applied to each HttpWebRequest's Timeout.
			this.connectionTimeout = 36000;
		}

		/// <summary>
		/// Gets or sets the Customer ID.
		/// </summary>
		public string CustomerID
		{
			get 
			{ 
				return customerID; 
			}
			set 
			{ 
				customerID = value; 
			}
		}
		

		/// <summary>
		/// Allows the developer to modify the connection timeout (in milliseconds) value (default 36000ms).
		/// </summary>
		public int ConnectionTimeout
		{
			get 
			{ 
				return connectionTimeout; 
			}
			set
			{
				// Passed straight to HttpWebRequest.Timeout. A negative value other than -1
				// (infinite) throws there, and ProcessPayment returns that as a failed response.
				connectionTimeout = value;
			}
		}

		#region [Post Transactions to Gateway]
		/// <summary>
		/// Post Test Transaction
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <returns></returns>
		public PaymentResponse ProcessTestPayment(decimal transactionAmount, string cardHolder, string cardNumber, int expiryMonth, int expiryYear, string invoiceReference)
		{
			// No customer ID check here, because the test path always uses testID.
			return ProcessPayment(ProcessingUri.TestGatewayWithoutCVN, new PaymentRequest(
				testID, transactionAmount, cardHolder, cardNumber, expiryMonth, expiryYear, invoiceReference));
		}

		/// <summary>
		/// Posts a direct payment transaction to the eWay Test Payment Gateway (with CVN).
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="cvn"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <returns></returns>

		public PaymentResponse ProcessTestPaymentWithCVN(decimal transactionAmount, string cardHolder, string cardNumber, string cvn, int expiryMonth, int expiryYear, string invoiceReference)
		{
			PaymentRequest request = new PaymentRequest(testID,
				transactionAmount, cardHolder, cardNumber, expiryMonth, expiryYear, invoiceReference);
			request.CVN = cvn;

			return ProcessPayment(ProcessingUri.TestGatewayWithCVN, request);
		}

		/// <summary>
		/// Posts a direct payment transaction to the eWay Live Payment Gateway.
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <returns></returns>
		public PaymentResponse ProcessLivePayment(decimal transactionAmount, string cardHolder, string cardNumber, int expiryMonth, int expiryYear, string invoiceReference)
		{
			// Live requests are never sent without a customer ID. The failed response carries a
			// null request.
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}
			return ProcessPayment(ProcessingUri.LiveGatewayWithoutCVN, new PaymentRequest(
				customerID, transactionAmount, cardHolder, cardNumber, expiryMonth, expiryYear, invoiceReference));
		}

		/// <summary>
		/// Posts a direct payment transaction to the eWay Live Payment Gateway (with CVN).
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="cvn"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <returns></returns>
		public PaymentResponse ProcessLivePaymentWithCVN(decimal transactionAmount, string cardHolder, string cardNumber, string cvn, int expiryMonth, int expiryYear, string invoiceReference)
		{
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}

			PaymentRequest request = new PaymentRequest(this.customerID,
				transactionAmount, cardHolder, cardNumber, expiryMonth, expiryYear, invoiceReference);
			request.CVN = cvn;

			return ProcessPayment(ProcessingUri.LiveGatewayWithCVN, request);
		}

		/// <summary>
		/// Posts a pre-authorisation for a later completion to the eWay Live Payment Gateway (with CVN).
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="cvn"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <returns></returns>
		public PaymentResponse ProcessPreAuthWithCVN(decimal transactionAmount, string cardHolder, string cardNumber, string cvn, int expiryMonth, int expiryYear, string invoiceReference)
		{
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}

			PaymentRequest request = new PaymentRequest(customerID,
				transactionAmount, cardHolder, cardNumber, expiryMonth, expiryYear, invoiceReference);
			request.CVN = cvn;

			// The payload is the same PaymentRequest as a direct payment; only the URI makes it a
			// pre-authorisation.
			return ProcessPayment(ProcessingUri.AuthorisationRequestWithCVN, request);
		}

		/// <summary>
		/// Makes an authorisation completion request.
		/// </summary>
		/// <param name="transactionAmount">The total transaction amount including authorisations already sent for this transaction.</param>
		/// <param name="preAuthTransactionNumber">Pre-authorisation transaction number to complete.</param>
		/// <returns>Returns a PaymentResponse object reflecting the result of the operation.</returns>
		public PaymentResponse ProcessAuthComplete(decimal transactionAmount, string preAuthTransactionNumber)
		{
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}

			AuthorisationCompletionRequest request = new AuthorisationCompletionRequest();
			request.EwayCustomerID = this.customerID;
			// Per the parameter doc this is the running total, not an increment. The setter
			// converts it to whole cents.
			request.TotalAmount = transactionAmount;
			request.AuthTxrnNumber = preAuthTransactionNumber;
			return this.ProcessAuthorisationComplete(ProcessingUri.AuthorisationCompletion, request);
		}

		/// <summary>
		/// Makes an authorisation void request.
		/// </summary>
		/// <param name="transactionAmount">The total transaction amount including authorisations already sent for this transaction.</param>
		/// <param name="preAuthTransactionNumber">Pre-authorisation transaction number to void.</param>
		/// <returns>Returns a PaymentResponse object reflecting the result of the operation.</returns>
		public PaymentResponse ProcessAuthVoid(decimal transactionAmount, string preAuthTransactionNumber)
		{
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}

			AuthorisationVoidRequest request = new AuthorisationVoidRequest();
			request.EwayCustomerID = this.customerID;
			request.TotalAmount = transactionAmount;
			request.AuthTxrnNumber = preAuthTransactionNumber;
			return this.ProcessAuthorisationVoid(ProcessingUri.AuthorisationVoid, request);
		}

		/// <summary>
		/// Posts an extended direct payment transaction to the eWay Live Payment Gateway (with CVN).
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="cvn"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <param name="firstName"></param>
		/// <param name="lastName"></param>
		/// <param name="email"></param>
		/// <param name="address"></param>
		/// <param name="postCode"></param>
		/// <param name="invoiceDescription"></param>
		/// <param name="ipAddress"></param>
		/// <param name="billingCountry"></param>
		/// <returns>A PaymentResponse object.</returns>
		public PaymentResponse ProcessLivePaymentWithCVN(
			decimal transactionAmount, 
			string cardHolder, 
			string cardNumber, 
			string cvn, 
			int expiryMonth, 
			int expiryYear, 
			string invoiceReference,
			string firstName,
			string lastName,
			string email,
			string address,
			string postCode,
			string invoiceDescription,
			string ipAddress,
			string billingCountry)
		{
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}

			// The numbers are the per-field caps handed to LimitChars for this extended overload.
			// The shorter overloads pass values through as given.
			PaymentRequest request = new PaymentRequest(this.customerID,
				transactionAmount, 
				cardHolder.LimitChars(50), 
				cardNumber.LimitChars(20), 
				expiryMonth, 
				expiryYear, 
				invoiceReference.LimitChars(50));

			request.CustomerFirstName = firstName.LimitChars(50);
			request.CustomerLastName = lastName.LimitChars(50);
			request.CustomerEmail = email.LimitChars(50);
			request.CustomerAddress = address.LimitChars(255);
			// The postcode is capped at 6 characters, the CVN at 4 and free-text fields at 255.
			request.CustomerPostalCode = postCode.LimitChars(6);
			request.InvoiceDescription = invoiceDescription.LimitChars(255);
			request.CVN = cvn.LimitChars(4);
			
			return ProcessPayment(ProcessingUri.LiveGatewayWithCVN, request);
		}

		/// <summary>
		/// Posts an extended direct payment transaction to the eWay Live Payment Gateway (with Client IP and CVN).
		/// </summary>
		/// <param name="transactionAmount"></param>
		/// <param name="cardHolder"></param>
		/// <param name="cardNumber"></param>
		/// <param name="cvn"></param>
		/// <param name="ipAddress"></param>
		/// <param name="countryCode"></param>
		/// <param name="expiryMonth"></param>
		/// <param name="expiryYear"></param>
		/// <param name="invoiceReference"></param>
		/// <returns></returns>
		public PaymentResponse ProcessLivePaymentWithBeagleAndCVN(decimal transactionAmount, string cardHolder, string cardNumber, string cvn, string ipAddress, string countryCode, int expiryMonth, int expiryYear, string invoiceReference)
		{
			if(string.IsNullOrEmpty(this.customerID)) {
				return new PaymentResponse(false, "eWay Customer ID not specified", null);
			}
			PaymentRequest request = new PaymentRequest(this.customerID,
				transactionAmount, cardHolder, cardNumber, expiryMonth, expiryYear, invoiceReference);
			request.CVN = cvn;
			request.CustomerIPAddress = ipAddress;
			request.CustomerBillingCountry = countryCode;

			return ProcessPayment(ProcessingUri.LiveGatewayWithBeagleAndCVN, request);
		}
		#endregion

		#region [Send and Receive Communications with eWAY Gateway]
		/// <summary>
		/// Sends the request as XML and wraps every outcome in a PaymentResponse. Transport, HTTP
		/// and parse failures come back as an unsuccessful response rather than an exception.
		/// </summary>
		public PaymentResponse ProcessPayment(string uri, PaymentRequest request)
		{
			try
			{
				// This rewrites the caller's request object. A null email becomes empty. Repeating
				// the call is harmless because no '@' remains after the first pass.
				request.CustomerEmail = string.IsNullOrEmpty(request.CustomerEmail) ? 
					string.Empty : request.CustomerEmail.Replace("@", "[at]");

				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
				webRequest.Method = "POST";
				webRequest.Timeout = this.connectionTimeout;
				webRequest.ContentType = "application/x-www-form-urlencoded";
				// Each call opens a new connection rather than reusing one.
				webRequest.KeepAlive = false;

				// Generate the post string from the request object
				byte[] requestBuffer = Encoding.ASCII.GetBytes(request.ToXml());

				// ContentLength must be set before GetRequestStream, since HttpWebRequest rejects
				// changes once the stream is open. ASCII gives one byte per character, and
				// characters outside ASCII are sent as '?'.
				webRequest.ContentLength = requestBuffer.Length;

				// Post the request
				Stream requestStream;
				try
				{
					// Any failure opening or writing the stream, including a timeout, is reported
					// as a lost internet connection.
					requestStream = webRequest.GetRequestStream();
					requestStream.Write(requestBuffer, 0, requestBuffer.Length);
					requestStream.Close();
				}
				catch 
				{ 
					return new PaymentResponse(false, "Error: A connection to the internet could not be established", request);
				}

				// Get the response from the server
				HttpWebResponse webResponse = null;
				StreamReader responseStream;
				try
				{
					webResponse = (HttpWebResponse)webRequest.GetResponse();
				}
					// WebException is thrown when the HTTP request doesn't return HTTP result 200 (success)
				catch(WebException wex)
				{
					// A null Response means no HTTP reply arrived, for example a failed connect or
					// a timeout, so only the exception message is available.
					if(wex.Response == null) {
						return new PaymentResponse(false, "Error: " + wex.Message, request);
					}
					
					// In case of HTTP 500 Internal Server Error still read the content (it contains error description)
					webResponse = (HttpWebResponse)wex.Response;
					// The server's body text, not the status line, becomes the failure message.
					responseStream = new StreamReader(webResponse.GetResponseStream(), Encoding.ASCII);
					string message = responseStream.ReadToEnd();
					responseStream.Close();

					return new PaymentResponse(false, message, request);
				}
				catch
				{
					return new PaymentResponse(false, "Error: An unknown transport error ocurred", request);
				}

				// GetResponse can return without throwing for other success codes. Those fall
				// through to the status-description failure below.
				if(webResponse.StatusCode == HttpStatusCode.OK) 
				{
					responseStream = new StreamReader(webResponse.GetResponseStream(), Encoding.ASCII);
					string responseData = responseStream.ReadToEnd();
					responseStream.Close();

					System.Diagnostics.Debug.WriteLine(responseData, "Successful Response");

					// If the PaymentResponse constructor cannot parse the body, the raw data is
					// replaced by a generic message.
					try { return new PaymentResponse(responseData, request, uri); }
					catch { return new PaymentResponse(false, "Error: Unrecognizable response from the server", request); }
				} 

				return new PaymentResponse(false, "Error: " + webResponse.StatusDescription, request);
			}
			catch(Exception ex)
			{
				// This catches anything thrown outside the inner handlers, such as an invalid URI
				// in WebRequest.Create or a null request.
				return new PaymentResponse(false, "Error: " + ex.Message, request);
			}
		}

		/// <summary>
		/// Same send and receive sequence as ProcessPayment, but without the email rewrite. The
		/// request XML is also written to debug output, which happens only in DEBUG builds.
		/// </summary>
		private PaymentResponse ProcessAuthorisationComplete(string uri, AuthorisationCompletionRequest request)
		{
			try
			{
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
				webRequest.Method = "POST";
				webRequest.Timeout = this.connectionTimeout;
				webRequest.ContentType = "application/x-www-form-urlencoded";
				webRequest.KeepAlive = false;

				// Generate the post string from the request object
				System.Diagnostics.Debug.WriteLine(request.ToXml(), "Request Data");
				byte[] requestBuffer = Encoding.ASCII.GetBytes(request.ToXml());

				webRequest.ContentLength = requestBuffer.Length;

				// Post the request
				Stream requestStream;
				try
				{
					requestStream = webRequest.GetRequestStream();
					requestStream.Write(requestBuffer, 0, requestBuffer.Length);
					requestStream.Close();
				}
				catch 
				{ 
					return new PaymentResponse(false, "Error: A connection to the internet could not be established", request);
				}

				// Get the response from the server
				HttpWebResponse webResponse = null;
				StreamReader responseStream;
				try
				{
					webResponse = (HttpWebResponse)webRequest.GetResponse();
				}
					// WebException is thrown when the HTTP request doesn't return HTTP result 200 (success)
				catch(WebException wex)
				{
					if(wex.Response == null) {
						return new PaymentResponse(false, "Error: " + wex.Message, request);
					}
					
					// In case of HTTP 500 Internal Server Error still read the content (it contains error description)
					webResponse = (HttpWebResponse)wex.Response;
					responseStream = new StreamReader(webResponse.GetResponseStream(), Encoding.ASCII);
					string message = responseStream.ReadToEnd();
					responseStream.Close();

					return new PaymentResponse(false, message, request);
				}
				catch
				{
					return new PaymentResponse(false, "Error: An unknown transport error ocurred", request);
				}

				if(webResponse.StatusCode == HttpStatusCode.OK) 
				{
					responseStream = new StreamReader(webResponse.GetResponseStream(), Encoding.ASCII);
					string responseData = responseStream.ReadToEnd();
					responseStream.Close();

					System.Diagnostics.Debug.WriteLine(responseData, "Successful Response");

					try { return new PaymentResponse(responseData, request, uri); }
					catch { return new PaymentResponse(false, "Error: Unrecognizable response from the server", request); }
				} 

				return new PaymentResponse(false, "Error: " + webResponse.StatusDescription, request);
			}
			catch(Exception ex)
			{
				return new PaymentResponse(false, "Error: " + ex.Message, request);
			}
		}

		/// <summary>
		/// Same sequence as ProcessAuthorisationComplete, but with a void request.
		/// </summary>
		private PaymentResponse ProcessAuthorisationVoid(string uri, AuthorisationVoidRequest request)
		{
			try
			{
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
				webRequest.Method = "POST";
				webRequest.Timeout = this.connectionTimeout;
				webRequest.ContentType = "application/x-www-form-urlencoded";
				webRequest.KeepAlive = false;

				// Generate the post string from the request object
				System.Diagnostics.Debug.WriteLine(request.ToXml(), "Request Data");
				byte[] requestBuffer = Encoding.ASCII.GetBytes(request.ToXml());

				webRequest.ContentLength = requestBuffer.Length;

				// Post the request
				Stream requestStream;
				try
				{
					requestStream = webRequest.GetRequestStream();
					requestStream.Write(requestBuffer, 0, requestBuffer.Length);
					requestStream.Close();
				}
				catch 
				{ 
					return new PaymentResponse(false, "Error: A connection to the internet could not be established", request);
				}

				// Get the response from the server
				HttpWebResponse webResponse = null;
				StreamReader responseStream;
				try
				{
					webResponse = (HttpWebResponse)webRequest.GetResponse();
				}
					// WebException is thrown when the HTTP request doesn't return HTTP result 200 (success)
				catch(WebException wex)
				{
					if(wex.Response == null) {
						return new PaymentResponse(false, "Error: " + wex.Message, request);
					}
					
					// In case of HTTP 500 Internal Server Error still read the content (it contains error description)
					webResponse = (HttpWebResponse)wex.Response;
					responseStream = new StreamReader(webResponse.GetResponseStream(), Encoding.ASCII);
					string message = responseStream.ReadToEnd();
					responseStream.Close();

					return new PaymentResponse(false, message, request);
				}
				catch
				{
					return new PaymentResponse(false, "Error: An unknown transport error ocurred", request);
				}

				if(webResponse.StatusCode == HttpStatusCode.OK) 
				{
					responseStream = new StreamReader(webResponse.GetResponseStream(), Encoding.ASCII);
					string responseData = responseStream.ReadToEnd();
					responseStream.Close();

					System.Diagnostics.Debug.WriteLine(responseData, "Successful Response");

					try { return new PaymentResponse(responseData, request, uri); }
					catch { return new PaymentResponse(false, "Error: Unrecognizable response from the server", request); }
				} 

				return new PaymentResponse(false, "Error: " + webResponse.StatusDescription, request);
			}
			catch(Exception ex)
			{
				return new PaymentResponse(false, "Error: " + ex.Message, request);
			}
		}

		#endregion
	}
}
