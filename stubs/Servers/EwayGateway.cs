// Stand-in for the eWAY payment gateway (a billing service): its XML direct API and its Rapid JSON API, on localhost.
// It checks what the gateway checks and answers every charge declined ("unpaid") unless Approve is set, which only a test's own call does;
// a request that charges nothing (saving or updating a token customer) is not a payment and is answered as saved.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace VelteVo.Stubs
{
    public class EwayGateway : StandInServer
    {
        private readonly string rapidKey;
        private readonly string rapidPassword;
        private readonly string prefix;
        private readonly Dictionary<string, JObject> accessCodeResults = new Dictionary<string, JObject>();
        private int lastNumber = 10000;

        public class Transaction
        {
            public int Amount;
            public int Refunded;
            public bool Authorised;
            public bool Closed;
        }

        /// <summary>When true, payments, captures and refunds are approved; otherwise declined.</summary>
        public bool Approve { get; set; }
        public readonly Dictionary<string, Transaction> Transactions = new Dictionary<string, Transaction>();
        public readonly Dictionary<string, JObject> AccessCodes = new Dictionary<string, JObject>();
        public readonly Dictionary<long, JObject> TokenCustomers = new Dictionary<long, JObject>();
        /// <summary>The last XML request the direct API received.</summary>
        public string LastXmlRequest { get; private set; }

        public EwayGateway(string prefix, string rapidKey, string rapidPassword) : base(prefix)
        {
            this.rapidKey = rapidKey;
            this.rapidPassword = rapidPassword;
            this.prefix = prefix.TrimEnd('/');
        }

        protected override void Handle(HttpListenerContext context, string body)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path.EndsWith(".asp"))
            {
                LastXmlRequest = body;
                Reply(context, 200, "text/xml", HandleXml(path, XElement.Parse(body)).ToString(SaveOptions.DisableFormatting));
                return;
            }
            string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(rapidKey + ":" + rapidPassword));
            if (context.Request.Headers["Authorization"] != expected)
            {
                Reply(context, 401, "text/plain", "Unauthorized");
                return;
            }
            string[] parts = path.Trim('/').Split('/');
            JObject request = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
            JObject answer;
            string last = parts[parts.Length - 1];
            if (last == "AccessCodesShared") answer = CreateAccessCode(request);
            else if (parts.Length > 1 && parts[parts.Length - 2] == "AccessCode") answer = ReadAccessCode(last);
            else if (last == "Transaction") answer = DirectPayment(request);
            else if (last == "CancelAuthorisation") answer = Cancel(request);
            else if (last == "CapturePayment") answer = Capture(request);
            else if (last == "Refund") answer = Refund(parts[parts.Length - 2], request);
            else if (parts.Length > 1 && parts[parts.Length - 2] == "Customer") answer = GetCustomer(last);
            else
            {
                Reply(context, 404, "text/plain", "Not Found");
                return;
            }
            Reply(context, 200, "application/json", answer.ToString());
        }

        #region XML direct API

        private XElement HandleXml(string path, XElement request)
        {
            Func<string, string> field = name => (string)request.Element(name) ?? string.Empty;
            string error = null;
            int amount;
            int.TryParse(field("ewayTotalAmount"), out amount);
            bool action = path.EndsWith("xmlauthcomplete.asp") || path.EndsWith("xmlauthvoid.asp");
            Transaction authorised = null;
            // Only an empty customer ID is refused here; eWAY also rejects an ID that does not
            // belong to a registered account, which this stub accepts.
            if (field("ewayCustomerID") == string.Empty)
                error = "Error: Missing eWAY Customer ID.";
            else if (amount <= 0)
                error = "Error: Invalid Total Amount.";
            else if (action)
            {
                if (!Transactions.TryGetValue(field("ewayAuthTrxnNumber"), out authorised) || !authorised.Authorised || authorised.Closed)
                    error = "Error: Invalid Authorisation Transaction Number.";
                else if (amount > authorised.Amount)
                    error = "Error: Amount exceeds the authorised amount.";
            }
            else if (!Luhn(field("ewayCardNumber")))
                error = "Error: Invalid Credit Card Number.";
            else if (!ValidExpiry(field("ewayCardExpiryMonth"), field("ewayCardExpiryYear")))
                error = "Error: Invalid Expiry Date.";
            else if (path.Contains("_cvn") || path.Contains("_beagle") ? field("ewayCVN") == string.Empty : false)
                error = "Error: CVN Required.";

            var response = new XElement("ewayResponse");
            if (error != null)
            {
                response.Add(new XElement("ewayTrxnStatus", "False"), new XElement("ewayTrxnError", error));
                return response;
            }
            string number = null;
            if (Approve)
            {
                if (action)
                    authorised.Closed = true;
                // The authorisation code sent back is this transaction number padded to six
                // digits, whereas a real code is issued by the card's bank.
                number = NewTransaction(amount, path.EndsWith("xmlauth.asp"));
            }
            response.Add(
                new XElement("ewayTrxnStatus", Approve ? "True" : "False"),
                new XElement("ewayTrxnNumber", number),
                new XElement("ewayTrxnReference", field("ewayCustomerInvoiceRef")),
                new XElement("ewayTrxnOption1", field("ewayOption1")),
                new XElement("ewayTrxnOption2", field("ewayOption2")),
                new XElement("ewayTrxnOption3", field("ewayOption3")),
                new XElement("ewayAuthCode", AuthorisationCode(number)),
                new XElement("ewayReturnAmount", amount),
                new XElement("ewayTrxnError", Approve ? "00,Transaction Approved" : "05,Do Not Honour"));
            // The Beagle fraud score is always 0.00 in this stub, whereas eWAY computes a score
            // for each transaction.
            if (path.Contains("_beagle"))
                response.Add(new XElement("ewayBeagleScore", "0.00"));
            return response;
        }

        #endregion

        #region Rapid JSON API

        private JObject CreateAccessCode(JObject request)
        {
            string errors = PaymentErrors(request, false);
            if (string.IsNullOrEmpty((string)request["RedirectUrl"]))
                errors = Join(errors, "V6047");
            if (errors != null)
                return new JObject { ["Errors"] = errors };
            string code = "AC" + (++lastNumber);
            AccessCodes[code] = request;
            return new JObject { ["AccessCode"] = code, ["SharedPaymentUrl"] = prefix + "/SharedPage/" + code };
        }

        /// <summary>
        /// Reading an access code charges at once, with no card entered on the shared payment page
        /// as eWAY requires. The first result is stored and returned on every later read.
        /// </summary>
        private JObject ReadAccessCode(string code)
        {
            JObject request, answer;
            if (accessCodeResults.TryGetValue(code, out answer))
                return answer;
            if (!AccessCodes.TryGetValue(code, out request))
                return new JObject { ["AccessCode"] = code, ["Errors"] = "V6107" };
            int amount = (int?)request["Payment"]?["TotalAmount"] ?? 0;
            answer = amount == 0 ? NoCharge() : Charge(request, amount, false);
            answer["AccessCode"] = code;
            answer["TotalAmount"] = amount;
            answer["InvoiceNumber"] = request["Payment"]?["InvoiceNumber"];
            answer["InvoiceReference"] = request["Payment"]?["InvoiceReference"];
            if ((string)request["Method"] != "ProcessPayment")
                answer["TokenCustomerID"] = SaveTokenCustomer((JObject)request["Customer"]);
            return accessCodeResults[code] = answer;
        }

        private JObject DirectPayment(JObject request)
        {
            var customer = (JObject)request["Customer"] ?? new JObject();
            long? token = (long?)customer["TokenCustomerID"];
            string errors = PaymentErrors(request, true);
            if (token.HasValue && !TokenCustomers.ContainsKey(token.Value))
                errors = Join(errors, "V6040");
            if (!token.HasValue)
                errors = Join(errors, CardErrors((JObject)customer["CardDetails"]));
            if (errors != null)
                return new JObject { ["Errors"] = errors };
            string method = (string)request["Method"];
            if (method == "CreateTokenCustomer" || method == "UpdateTokenCustomer")
                token = SaveTokenCustomer(customer);
            int amount = (int?)request["Payment"]?["TotalAmount"] ?? 0;
            var answer = amount == 0 ? NoCharge() : Charge(request, amount, method == "Authorise");
            answer["TotalAmount"] = amount;
            answer["TransactionType"] = request["TransactionType"];
            answer["Customer"] = token.HasValue ? TokenCustomers[token.Value] : new JObject();
            return answer;
        }

        private JObject Cancel(JObject request)
        {
            Transaction transaction;
            string id = (string)request["TransactionID"];
            if (id == null || !Transactions.TryGetValue(id, out transaction) || !transaction.Authorised)
                return Refusal("V6134");
            if (transaction.Closed)
                return Refusal("V6132");
            transaction.Closed = true;
            return new JObject { ["TransactionID"] = NewTransaction(0, false), ["TransactionStatus"] = true, ["ResponseCode"] = "00", ["ResponseMessage"] = "A2000" };
        }

        private JObject Capture(JObject request)
        {
            Transaction transaction;
            string id = (string)request["TransactionId"];
            int amount = (int?)request["Payment"]?["TotalAmount"] ?? 0;
            if (id == null || !Transactions.TryGetValue(id, out transaction) || !transaction.Authorised)
                return Refusal("V6134");
            if (transaction.Closed)
                return Refusal("V6132");
            if (amount <= 0 || amount > transaction.Amount)
                return Refusal("V6011");
            if (Approve)
                transaction.Closed = true;
            return Charge(request, amount, false);
        }

        private JObject Refund(string id, JObject request)
        {
            Transaction transaction;
            int amount = (int?)request["Refund"]?["TotalAmount"] ?? 0;
            if (!Transactions.TryGetValue(id, out transaction) || transaction.Authorised)
                return Refusal("V6113");
            if (transaction.Refunded >= transaction.Amount)
                return Refusal("V6152");
            if (amount <= 0)
                return Refusal("V6150");
            if (amount > transaction.Amount - transaction.Refunded)
                return Refusal("V6151");
            if (Approve)
                transaction.Refunded += amount;
            var answer = Charge(request, 0, false);
            answer["Refund"] = request["Refund"];
            return answer;
        }

        private JObject GetCustomer(string token)
        {
            long id;
            JObject customer;
            if (!long.TryParse(token, out id) || !TokenCustomers.TryGetValue(id, out customer))
                return new JObject { ["Errors"] = "V6040", ["Customers"] = new JArray() };
            return new JObject { ["Customers"] = new JArray(customer) };
        }

        private JObject Charge(JObject request, int amount, bool authorise)
        {
            if (!Approve)
                return new JObject { ["TransactionStatus"] = false, ["ResponseCode"] = "05", ["ResponseMessage"] = "D4405" };
            string number = NewTransaction(amount, authorise);
            return new JObject
            {
                ["TransactionID"] = int.Parse(number),
                ["TransactionStatus"] = true,
                ["AuthorisationCode"] = AuthorisationCode(number),
                ["ResponseCode"] = "00",
                ["ResponseMessage"] = "A2000"
            };
        }

        private static string PaymentErrors(JObject request, bool direct)
        {
            string errors = null;
            string method = (string)request["Method"];
            if (method != null && !new[] { "ProcessPayment", "CreateTokenCustomer", "UpdateTokenCustomer", "TokenPayment", "Authorise", "DirectPayment" }.Contains(method))
                errors = Join(errors, "V6004");
            var payment = request["Payment"] as JObject;
            if (payment == null)
                return direct ? Join(errors, "V6016") : errors;
            int amount = (int?)payment["TotalAmount"] ?? 0;
            if (amount < 0 || (direct && amount == 0 && method != "CreateTokenCustomer" && method != "UpdateTokenCustomer"))
                errors = Join(errors, "V6011");
            string currency = (string)payment["CurrencyCode"];
            if (!string.IsNullOrEmpty(currency) && currency != "AUD" && currency != "USD")
                errors = Join(errors, "V6015");
            return errors;
        }

        private static string CardErrors(JObject card)
        {
            if (card == null || string.IsNullOrEmpty((string)card["Number"]))
                return "V6022";
            string errors = null;
            if (string.IsNullOrEmpty((string)card["Name"]))
                errors = Join(errors, "V6021");
            if (!Luhn((string)card["Number"]))
                errors = Join(errors, "V6110");
            int month;
            if (!int.TryParse((string)card["ExpiryMonth"], out month) || month < 1 || month > 12)
                errors = Join(errors, "V6101");
            else if (!ValidExpiry((string)card["ExpiryMonth"], (string)card["ExpiryYear"]))
                errors = Join(errors, "V6102");
            return errors;
        }

        private long SaveTokenCustomer(JObject customer)
        {
            customer = (JObject)(customer ?? new JObject()).DeepClone();
            long token = (long?)customer["TokenCustomerID"] ?? 910000000000 + (++lastNumber);
            customer["TokenCustomerID"] = token;
            customer.Remove("CardDetails");
            TokenCustomers[token] = customer;
            return token;
        }

        #endregion

        /// <summary>The answer to a request that charges nothing, such as saving a token customer: no transaction is made.</summary>
        private static JObject NoCharge()
        {
            return new JObject { ["TransactionStatus"] = false, ["ResponseCode"] = "00", ["ResponseMessage"] = "A2000" };
        }

        private static string AuthorisationCode(string transactionNumber)
        {
            return transactionNumber?.PadLeft(6, '0');
        }

        private static JObject Refusal(string errors)
        {
            return new JObject { ["TransactionStatus"] = false, ["Errors"] = errors };
        }

        private string NewTransaction(int amount, bool authorise)
        {
            string number = (++lastNumber).ToString();
            Transactions[number] = new Transaction { Amount = amount, Authorised = authorise };
            return number;
        }

        private static string Join(string errors, string code)
        {
            if (code == null) return errors;
            return errors == null ? code : errors + "," + code;
        }

        private static bool ValidExpiry(string month, string year)
        {
            int m, y;
            if (!int.TryParse(month, out m) || !int.TryParse(year, out y) || m < 1 || m > 12)
                return false;
            if (y < 100) y += 2000;
            return new DateTime(y, m, 1).AddMonths(1) > DateTime.Today;
        }

        private static bool Luhn(string number)
        {
            if (string.IsNullOrEmpty(number) || number.Length < 12 || !number.All(char.IsDigit))
                return false;
            int sum = 0;
            for (int i = 0; i < number.Length; i++)
            {
                int digit = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1) digit = digit * 2 > 9 ? digit * 2 - 9 : digit * 2;
                sum += digit;
            }
            return sum % 10 == 0;
        }
    }
}
