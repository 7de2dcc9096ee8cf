namespace VelteVo.Accounts
{
    using System;
    using System.Xml;
    using VelteVo.EwayAPI;
    using System.Xml.XPath;
    using System.Xml.Serialization;

    /// <summary>
    /// Response object for eway payment processing
    /// </summary>
    [Serializable]
    public class ProcessPaymentResponse
    {
        /// <summary>
        /// Indicates if the transaction was successful
        /// </summary>
        private bool successful;

        /// <summary>
        /// Any extra information from the transaction
        /// </summary>
        private string message;
        
        /// <summary>
        /// EWAY Amount without decimal, amount is in cents
        /// </summary>
        private int ewayReturnAmount = 0;

        /// <summary>
        /// The Eway Transaction Number
        /// </summary>
        private string ewayTrxnNumber = string.Empty;

        /// <summary>
        /// Eway Value of Transaction Reference
        /// </summary>
        private string ewayTrxnReference = string.Empty;

        /// <summary>
        /// Eway Value of Transaction Option 1
        /// </summary>
        private string ewayTrxnOption1 = string.Empty;

        /// <summary>
        /// Eway Value of Transaction Option 2
        /// </summary>
        private string ewayTrxnOption2 = string.Empty;

        /// <summary>
        /// Eway Value of Transaction Option 3
        /// </summary>
        private string ewayTrxnOption3 = string.Empty;

        /// <summary>
        /// Eway Indication of Transaction Status
        /// </summary>
        private bool ewayTrxnStatus = false;

        /// <summary>
        /// Eway Authorisation Code from the Bank
        /// </summary>
        private string ewayAuthCode = string.Empty;

        /// <summary>
        /// Eway Error Information
        /// </summary>
        private string ewayTrxnError = string.Empty;

        /// <summary>
        /// Initializes an instance of the ProccessPaymentResponse class
        /// </summary>
        public ProcessPaymentResponse()
        {
        }

        /// <summary>
        /// Initializes an instance of the ProccessPaymentResponse class
        /// </summary>
        /// <param name="success">Indicates if the transaction was successful</param>
        /// <param name="msg">Extra information from the transaction</param>
        public ProcessPaymentResponse(bool success, string msg)
        {
            // Only these two fields are set here. The amount stays 0, Status stays false and the
            // eway strings stay empty.
            this.successful = success;
            this.message = msg;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Transaction was successful
        /// </summary>
        public bool Successful
        {
            // This defaults to false, so a response built with the parameterless constructor reads
            // as unsuccessful until it is set.
            get { return this.successful; }
            set { this.successful = value; }
        }

        /// <summary>
        /// Gets or sets additional information for the response
        /// </summary>
        public string Message
        {
            // This is null when the parameterless constructor was used and nothing has been
            // assigned.
            get { return this.message; }
            set { this.message = value; }
        }

        /// <summary>
        /// Gets or sets the transaction number for reference
        /// </summary>
        public string TransactionNumber
        {
            // The eway string fields start as string.Empty, so these getters return empty rather
            // than null until set. The setters accept null.
            get { return this.ewayTrxnNumber; }
            set { this.ewayTrxnNumber = value; }
        }

        /// <summary>
        /// Gets or sets the value of Transaction Reference
        /// </summary>
        public string TransactionReference
        {
            get { return this.ewayTrxnReference; }
            set { this.ewayTrxnReference = value; }
        }

        /// <summary>
        /// Gets or sets the value of Transaction Option 1
        /// </summary>
        public string Option1
        {
            get { return this.ewayTrxnOption1; }
            set { this.ewayTrxnOption1 = value; }
        }

        /// <summary>
        /// Gets or sets the value of Transaction Option 2
        /// </summary>
        public string Option2
        {
            get { return this.ewayTrxnOption2; }
            set { this.ewayTrxnOption2 = value; }
        }

        /// <summary>
        /// Gets or sets the value of Transaction Option 3
        /// </summary>
        public string Option3
        {
            get { return this.ewayTrxnOption3; }
            set { this.ewayTrxnOption3 = value; }
        }

        /// <summary>
        /// Gets or sets the Bank Authorisation Code
        /// </summary>
        public string AuthorisationCode
        {
            get { return this.ewayAuthCode; }
            set { this.ewayAuthCode = value; }
        }

        /// <summary>
        /// Gets or sets additional error information pertaining to the transaction
        /// </summary>
        public string Error
        {
            get { return this.ewayTrxnError; }
            set { this.ewayTrxnError = value; }
        }

        /// <summary>
        /// Gets or sets the Cents portion of the return amount
        /// </summary>
        internal int ReturnAmountCents
        {
            // This shares its backing field with ReturnAmount. Setting either one replaces the
            // value the other reports.
            get { return this.ewayReturnAmount; }
            set { this.ewayReturnAmount = value; }
        }

        /// <summary>
        /// Gets or sets the amount of the transaction
        /// </summary>
        public decimal ReturnAmount
        {
            // The backing field holds whole cents, so this divides by 100. For example, 1995 is
            // returned as 19.95.
            get { return (decimal)this.ewayReturnAmount / 100M; }
            // Fractions of a cent are truncated toward zero, not rounded, so 19.999 is stored as
            // 1999. A value beyond the int range of cents, about 21,474,836.47 either way, throws
            // OverflowException.
            set { this.ewayReturnAmount = (int)(value * 100M); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Success status of the transaction
        /// </summary>
        public bool Status
        {
            // This is kept apart from Successful and neither sets the other. The two-argument
            // constructor leaves it false.
            get { return this.ewayTrxnStatus; }
            set { this.ewayTrxnStatus = value; }
        }

        /// <summary>
        /// Gets or sets the Xml data for the request
        /// </summary>
        public string XmlData { get; set; }

        /// <summary>
        /// Gets or sets the Url for the XMl request
        /// </summary>
        public string ProcessingUrl { get; set; }
    }

    /// <summary>
    /// Generic response object
    /// </summary>
    [Serializable]
    public class GenericResponse
    {
		/// <summary>
		/// Gets or sets a value indicating whether errors occurred
		/// </summary>
        public bool HadErrors { get; set; }

		/// <summary>
		/// Gets or sets additional information for the response
		/// </summary>
        public string Message { get; set; }
    }

	/// <summary>
	/// Response object for a private payment
	/// </summary>
    [Serializable]
    public class ProcessPrivatePaymentResponse :  GenericResponse
    {
        /// <summary>
        /// The Payment reference number assigned by VelteVo
        /// </summary>
        public long PaymentID { get; set; }

		/// <summary>
		/// The Booking reference number assigned by VelteVo
		/// </summary>
		public long BookingID { get; set; }

		/// <summary>
		/// The Account reference number assigned by VelteVo
		/// </summary>
		public long AccountID { get; set; }
    }
}
