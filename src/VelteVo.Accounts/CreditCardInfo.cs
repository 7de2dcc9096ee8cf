using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace VelteVo.Accounts
{
    /// <summary>
    /// Plain holder for card and billing-address fields. [Serializable] copies every auto-property,
    /// CardNumber and SecurityNumber included, into the serialized form.
    /// </summary>
    [Serializable]
    public class CreditCardInfo
    {
        public string CardHolderName
        {
            get;
            set;
        }

        /// <summary>
        /// Visa, MasterCard, or AmEX
        /// </summary>
        public string CardType
        {
            get;
            set;
        }

        public string CardNumber
        {
            get;
            set;
        }

        public string SecurityNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Expiry parts are plain ints with no range check, so an unset card reads month 0, year 0.
        /// </summary>
        public int ExpiryMonth
        {
            get;
            set;
        }

        public int ExpiryYear
        {
            get;
            set;
        }

        public string IssuingBank
        {
            get;
            set;
        }

        /// <summary>
        /// This is used when generating invoice
        /// </summary>
        public string CardHolderAddress
        {
            get;
            set;
        }

        /// <summary>
        /// This is used when generating invoice
        /// </summary>
        public string CardHolderCity
        {
            get;
            set;
        }

        /// <summary>
        /// This is used when generating invoice
        /// </summary>
        public string CardHolderStateProv
        {
            get;
            set;
        }

        /// <summary>
        /// This is used when generating invoice
        /// </summary>
        public string CardHolderPostalCode
        {
            get;
            set;
        }

        /// <summary>
        /// This is used when generating invoice
        /// </summary>
        public string CardHolderCountryCode
        {
            get;
            set;
        }

        /// <summary>
        /// Has no setter or backing field, so it is rebuilt from the current card fields on every
        /// read and is not part of the serialized state.
        /// </summary>
        public string PaymentMethodDescription
        {
            get 
            {
                return FormatHelper.SafeCreditCardDescription(this);
            }
        }
    }
}
