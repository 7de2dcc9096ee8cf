/*
 * Carries the result of an access code lookup, read back with XmlSerializer under the root element
 * named below. Numbers and the status are nullable, so a missing value stays null instead of
 * reading as zero or false. Options and Verification start null until a value is assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VelteVo.EwayAPI.SecurePayment
{
    /// <summary>
    /// XmlRoot fixes the root element name the XML serializer reads and writes for this type.
    /// </summary>
    [Serializable, XmlRoot("GetAccessCodeResultResponse")]
    public class GetAccessCodeResultResponse : VelteVo.EwayAPI.SecurePayment.ResponsivePage.CoreMesageResponse
    {
        private string _AccessCode;
        private string _AuthorisationCode;
        private string _InvoiceNumber;
        private string _InvoiceReference;
        /// <summary>
        /// Null means the value was not given, which callers must tell apart from a real 0 before
        /// using it.
        /// </summary>
        private int? _TotalAmount;
        private int? _TransactionID;
        private bool? _TransactionStatus;
        private long? _TokenCustomerID;
        private decimal? _BeagleScore;

        /// <summary>
        /// No list is created here, so callers must check for null before enumerating Options.
        /// </summary>
        private List<Option> _Options;

        private VerificationResult _Verification;

        /// <summary>
        /// The XML serializer needs a public parameterless constructor to create instances.
        /// </summary>
        public GetAccessCodeResultResponse()
        {
        }
        public string AuthorisationCode
        {
            get { return _AuthorisationCode; }
            set { _AuthorisationCode = value; }
        }
        public string AccessCode
        {
            get
            {
                return _AccessCode;
            }
            set { _AccessCode = value; }
        }
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; }
        }
        public string InvoiceReference
        {
            get { return _InvoiceReference; }
            set { _InvoiceReference = value; }
        }
        public int? TotalAmount
        {
            get { return _TotalAmount; }
            set { _TotalAmount = value; }
        }

        public int? TransactionID
        {
            get { return _TransactionID; }
            set { _TransactionID = value; }
        }

        public bool? TransactionStatus
        {
            get { return _TransactionStatus; }
            set { _TransactionStatus = value; }
        }

        public long? TokenCustomerID
        {
            get { return _TokenCustomerID; }
            set { _TokenCustomerID = value; }
        }
        public decimal? BeagleScore
        {
            get { return _BeagleScore; }
            set { _BeagleScore = value; }
        }
        public List<Option> Options
        {
            get { return _Options; }
            set { _Options = value; }
        }
        public VerificationResult Verification
        {
            get { return _Verification; }
            set { _Verification = value; }
        }
    }
}
