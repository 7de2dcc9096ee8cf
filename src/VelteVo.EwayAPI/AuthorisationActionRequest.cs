using System;
using Componax.ExtensionMethods;
using System.Text;

namespace VelteVo.EwayAPI
{
	/// <summary>
	/// Authorisation action request object.
	/// </summary>
	[Serializable]
	public class AuthorisationActionRequest
	{
		private string ewayCustomerID = String.Empty;
		private int ewayTotalAmount = 0;
		private string ewayAuthTxrnNumber = String.Empty;
		private string ewayOption1 = String.Empty;
		private string ewayOption2 = String.Empty;
		private string ewayOption3 = String.Empty;


		/// <summary>
		/// Blank constructor to allow serialization.
		/// </summary>
		public AuthorisationActionRequest()
		{}

		/// <summary>
		/// Customer id.
		/// </summary>
		public string EwayCustomerID
		{
			get {return ewayCustomerID;}
			set{ewayCustomerID = value;}
		}

		/// <summary>
		/// Total amount of transaction amount in cents.
		/// </summary>
		internal int TotalAmountCents
		{
			get {return ewayTotalAmount;}
			set{ewayTotalAmount = value;}
		}

		/// <summary>
		/// Total amount of transaction.
		/// </summary>
		public decimal TotalAmount
		{
			// Cents are the stored form, so 1250 cents reads back as 12.50.
			get {return ((decimal) ewayTotalAmount / 100);}
			// Multiplies by 100 and truncates toward zero, so 12.345 becomes 1234 cents. An amount
			// whose cents exceed the int range throws OverflowException.
			set {ewayTotalAmount = (int)(value * 100);}
		}

		/// <summary>
		/// Eway transaction id of authorisation to process.
		/// </summary>
		public string AuthTxrnNumber
		{
			get {return ewayAuthTxrnNumber;}
			set{ewayAuthTxrnNumber = value;}
		}

		/// <summary>
		/// Free form user data string.
		/// </summary>
		public string EwayOption1
		{
			get {return ewayOption1;}
			set{ewayOption1 = value;}
		}
		
		/// <summary>
		/// Free form user data string.
		/// </summary>
		public string EwayOption2
		{
			get {return ewayOption2;}
			set{ewayOption2 = value;}
		}

		/// <summary>
		/// Free form user data string.
		/// </summary>
		public string EwayOption3
		{
			get {return ewayOption3;}
			set{ewayOption3 = value;}
		}

		/// <summary>
		/// Convert public properties  to xml structure.
		/// </summary>
		/// <returns>XML format string.</returns>
		public String ToXml()
		{
			StringBuilder xmlRequest = new StringBuilder("<ewaygateway>");

			xmlRequest.Append(CreateNode("ewayCustomerID", EwayCustomerID));
			// The gateway receives whole cents, not the decimal TotalAmount.
			xmlRequest.Append(CreateNode("ewayTotalAmount", TotalAmountCents.ToString()));
			xmlRequest.Append(CreateNode("ewayAuthTrxnNumber", ewayAuthTxrnNumber));
			xmlRequest.Append(CreateNode("ewayOption1", EwayOption1));
			xmlRequest.Append(CreateNode("ewayOption2", EwayOption2));
			xmlRequest.Append(CreateNode("ewayOption3", EwayOption3));

			xmlRequest.Append("</ewaygateway>");
			return xmlRequest.ToString();
		}

		/// <summary>
		/// Create an xml node.
		/// </summary>
		/// <param name="nodeName">Name of the node.</param>
		/// <param name="nodeValue">Value of node.</param>
		/// <returns>XML representation of node.</returns>
		internal static string CreateNode(string nodeName, string nodeValue)
		{
			// Null and empty both produce a self-closing element, so every field is always present
			// in the request.
			if (String.IsNullOrEmpty(nodeValue))
			{
				return String.Format("<{0}/>", nodeName);
			}
			else
			{
				// Values pass through HtmlEncode before going between the tags. Node names are
				// inserted as given.
				return String.Format("<{0}>{1}</{0}>", nodeName, nodeValue.HtmlEncode());
			}
		}

	}
}
