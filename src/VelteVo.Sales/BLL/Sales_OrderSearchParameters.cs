/*
 * Holds the filter values for an order search as plain get/set properties over private fields. It
 * adds an account, order and payment statuses, keywords and two acceptance values to the members
 * inherited from SearchParameters. It has no logic of its own, so the code that reads it decides
 * what a null or empty value means.
 */
using System.Data.Linq;
using VelteVo.Sales.DAL;
using VelteVo.EwayAPI;
using NLog;

namespace VelteVo.Sales.BLL
{
    /// <summary>
    /// The base class supplies Id, Skip and Take, which the product search in this module reads.
    /// </summary>
    public class Sales_OrderSearchParameters : SearchParameters
    {
        private long? accountId;
        public long? AccountId
        { 
            get { return this.accountId; }
            set { this.accountId = value; }
        }

        private string orderStatus;
        public string OrderStatus
        { 
            get { return this.orderStatus; }
            set { this.orderStatus = value; }
        }

        private string paymentStatus;
        public string PaymentStatus
        {
            get { return this.paymentStatus; }
            set { this.paymentStatus = value; }
        }

        private string keywords;
        public string Keywords
        {
            get { return this.keywords; }
            set { this.keywords = value; }
        }

        private string acceptanceMethod;
        public string AcceptanceMethod
        {
            get { return this.acceptanceMethod; }
            set { this.acceptanceMethod = value; }
        }

        private string acceptanceMobile;
        public string AcceptanceMobile
        {
            get { return this.acceptanceMobile; }
            set { this.acceptanceMobile = value; }
        }
    }
}
