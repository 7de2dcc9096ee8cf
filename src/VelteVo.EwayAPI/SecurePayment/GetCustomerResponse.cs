/*
 * Holds a customer lookup answer from the eWay Rapid API: the customers found, and the JSON
 * "Errors" field read into Error.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelteVo.EwayAPI.SecurePayment {

    public class GetCustomerResponse {
        private string _Error;
        private List<DirectPaymentCustomer> _Customers;

        [JsonProperty("Errors")]
        public string Error {
            get { return _Error; }
            set { _Error = value; }
        }

        public List<DirectPaymentCustomer> Customers {
            get { return _Customers; }
            set { _Customers = value; }
        }
    }

}
