using System;
using System.Xml;
using System.IO;
using Componax.ExtensionMethods;

namespace VelteVo.EwayAPI
{
	/// <summary>
	/// Authorisation transaction response object
	/// </summary>
	[Serializable]
	public class AuthorisationResponse
	{
		private AuthorisationRequest requestData;
		
		private string xmlData;
		
		private string processingUrl;

		private int ewayReturnAmount = 0;
		private string ewayTrxnNumber = string.Empty;
		private string ewayTrxnReference = String.Empty;
		private string ewayTrxnOption1 = string.Empty;
		private string ewayTrxnOption2 = string.Empty;
		private string ewayTrxnOption3 = String.Empty;
		private bool ewayTrxnStatus = false;
		private string ewayAuthCode = String.Empty;
		private string ewayTrxnError = string.Empty;

		/// <summary>
		/// Initialize the object with null values.
		/// </summary>
		public AuthorisationResponse()
		{}


		/// <summary>
		/// Constructor with initial values.
		/// </summary>
		/// <param name="successful">Was the call successful?</param>
		/// <param name="message">Error message if request was unsuccessful.</param>
		/// <param name="request">Reference back to the request that created this response.</param>
		public AuthorisationResponse(bool successful, string message, AuthorisationRequest request)
		{
			// No XML is parsed here, so XmlData and ProcessingUrl stay null and every other field
			// keeps its default.
			requestData = request;
			ewayTrxnStatus = successful;
			ewayTrxnError = message;
		}

		
		/// <summary>
		/// Initialize the response from an XML document.
		/// </summary>
		/// <param name="Xml">Xml structure to process.</param>
		/// <param name="request">Request information which creates the response.</param>
		public AuthorisationResponse(string Xml, AuthorisationRequest request, string url)
		{
			requestData = request;
			xmlData = Xml;
			processingUrl = url;

			String elementName = String.Empty;
			StringReader xmlString = new StringReader(Xml);

			XmlTextReader responseXml = new XmlTextReader(xmlString);
			// A null resolver stops the reader from fetching external resources the document
			// references.
			responseXml.XmlResolver = null;
			// Dropping whitespace lets the Read after a start tag land directly on the element's
			// text.
			responseXml.WhitespaceHandling = WhitespaceHandling.None;
			// Only a document whose first node is the ewayResponse element is parsed. Otherwise,
			// including when an XML declaration comes first, all fields keep their defaults.
			responseXml.Read();

			if(responseXml.NodeType == XmlNodeType.Element && responseXml.Name == "ewayResponse")
			{
				while(responseXml.Read())
				{
					// Empty elements are skipped. An element whose next node is not text is also
					// ignored.
					if(responseXml.NodeType == XmlNodeType.Element && !responseXml.IsEmptyElement)
					{
						elementName = responseXml.Name;
						responseXml.Read();
					
						if(responseXml.NodeType == XmlNodeType.Text)
						{
							switch (elementName)
							{
								case "ewayTrxnError":
									ewayTrxnError = responseXml.Value;
									break;
								case "ewayTrxnStatus":
									// Any value containing "true" in any case sets the status. A
									// later value never resets it to false.
									if(responseXml.Value.ToLower().IndexOf("true") != -1)
										ewayTrxnStatus = true;
									break;
								case "ewayTrxnNumber":
									ewayTrxnNumber = responseXml.Value;
									break;
								case "ewayTrxnOption1":
									ewayTrxnOption1 = responseXml.Value;
									break;
								case "ewayTrxnOption2":
									ewayTrxnOption2 = responseXml.Value;
									break;
								case "ewayTrxnOption3":
									ewayTrxnOption3 = responseXml.Value;
									break;
								case "ewayReturnAmount":
									// The amount is whole cents, so a value such as "12.50" throws
									// FormatException.
									ewayReturnAmount = Int32.Parse(responseXml.Value);
									break;
								case "ewayAuthCode":
									ewayAuthCode = responseXml.Value;
									break;
								case "ewayTrxnReference":
									ewayTrxnReference = responseXml.Value;
									break;
								default:
									// An unrecognised element with text content aborts
									// construction with an exception.
									throw new Exception("Unknown field in response.");
							}
						}
					}
				}
			}
		}

	
		/// <summary>
		/// Get the request data associated with this response.
		/// </summary>
		public AuthorisationRequest RequestData
		{
			get {return requestData;}
		}

		/// <summary>
		/// Eway transaction number.
		/// </summary>
		public string TransactionNumber
		{
			get {return ewayTrxnNumber;}
		}

		/// <summary>
		/// Merchant transaction reference.
		/// </summary>
		public string TransactionReference
		{
			get {return ewayTrxnReference;}
		}

		/// <summary>
		/// Merchant option value.
		/// </summary>
		public string Option1
		{
			get {return ewayTrxnOption1;}
		}
		
		/// <summary>
		/// Merchant option value.
		/// </summary>
		public string Option2
		{
			get {return ewayTrxnOption2;}
		}
		
		/// <summary>
		/// Merchant option value.
		/// </summary>
		public string Option3
		{
			get {return ewayTrxnOption3;}
		}

		/// <summary>
		/// Bank authorisation code. Can be used to complete authorisation transactions.
		/// </summary>
		public string AuthorisationCode
		{
			get {return ewayAuthCode;}
		}

		/// <summary>
		/// Response error code.
		/// </summary>
		public string Error
		{
			get {return ewayTrxnError;}
		}

		/// <summary>
		/// Internal representation of return amount.
		/// </summary>
		internal int ReturnAmountCents
		{
			get {return ewayReturnAmount;}
		}
		
		/// <summary>
		/// Return amount in dollars.
		/// </summary>
		public decimal ReturnAmount
		{
			// 1250 cents reads as 12.50.
			get {return ((decimal) ewayReturnAmount / 100);}
		}

		/// <summary>
		/// Status from the last requested transaction.
		/// </summary>
		public bool Status
		{
			get {return ewayTrxnStatus;}
		}

		/// <summary>
		/// XML of the response received from eWay gateway.
		/// </summary>
		public string XmlData
		{
			get {return xmlData;}
		}

		/// <summary>
		/// Eway gateway processing url.
		/// </summary>
		public string ProcessingUrl
		{
			get {return processingUrl;}
		}
	}
}
