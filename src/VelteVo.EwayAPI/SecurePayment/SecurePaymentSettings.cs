/*
 * Holds the eWay Rapid credentials and base URL, and derives every endpoint URL from that base
 * once, in the constructor.
 */
namespace VelteVo.EwayAPI.SecurePayment {

    public class SecurePaymentSettings {
        private string _KeyAPI;
        private string _Password;
        private string _URL;
        private string _SharedPaymentGetAccessCodeURL;
        private string _DirectPaymentTransactionURL;
        private string _GetAccessCodeURL;
        private string _CancellationURL;
        private string _CaptureURL;

        public string KeyAPI {
            get { return _KeyAPI; }
            set { _KeyAPI = value; }
        }

        public string Password {
            get { return _Password; }
            set { _Password = value; }
        }

        public string URL {
            get { return _URL; }
            set { _URL = value; }
        }

        public string SharedPaymentGetAccessCodeURL {
            get { return _SharedPaymentGetAccessCodeURL; }
            // Only the constructor can set this one; the other derived URLs can be overwritten
            // afterwards.
            private set { _SharedPaymentGetAccessCodeURL = value; }
        }

        public string DirectPaymentTransactionURL {
            get { return _DirectPaymentTransactionURL; }
            set { _DirectPaymentTransactionURL = value; }
        }

        public string GetAccessCodeURL {
            get { return _GetAccessCodeURL; }
            set { _GetAccessCodeURL = value; }
        }

        public string CancellationURL {
            get { return _CancellationURL; }
            set { _CancellationURL = value; }
        }

        public string CaptureURL {
            get { return _CaptureURL; }
            set { _CaptureURL = value; }
        }

        public SecurePaymentSettings(string keyapi, string password, string url) {
            this.KeyAPI = keyapi;
            this.Password = password;
            // Setting URL later does not rebuild the endpoints below; they keep the base given
            // here.
            this.URL = url;
            // Each endpoint is the base plus a fixed path. A base of B gives B/AccessCodesShared,
            // B/Transaction, B/AccessCode, B/CancelAuthorisation and B/CapturePayment. A base
            // ending in "/" gives a double slash, and a null base gives the bare paths.
            this.SharedPaymentGetAccessCodeURL = string.Format("{0}/AccessCodesShared", url);
            this.DirectPaymentTransactionURL = string.Format("{0}/Transaction", url);
            this.GetAccessCodeURL = string.Format("{0}/AccessCode", url);
            this.CancellationURL = string.Format("{0}/CancelAuthorisation", url);
            this.CaptureURL = string.Format("{0}/CapturePayment", url);
        }
    }

}
