/*
 * Runs the payment life cycle of a private seller ad against a card gateway in three stages.
 * ProcessPrivateAd pre-authorises the amount and saves a Payment whose PaymentDetailsXml holds a
 * serialised PreAuthTransactionInfo. Later, ProcessAuthComplete or ProcessAuthVoid loads that
 * payment by ID, deserialises the same record, calls the gateway with the stored authorisation
 * code and writes the updated record back. Completion also creates the Booking, BillableItem and
 * BillableService for the listing once, and voiding cancels them. Every public method catches
 * exceptions and reports failure through a response object or a null list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Componax.ExtensionMethods;
using NLog;
using EasyList.Data.DAL.Repository.Entity;

namespace VelteVo.Accounts
{
    /// <summary>
    /// The class holds no state apart from the shared logger and repository fields, so callers pass
    /// every identifier on each call. The payment ID returned by ProcessPrivateAd is the key for
    /// the later complete or void call.
    /// </summary>
    public static class PrivateUserHelper
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One repository instance is built when the class is first used and is shared by all
        /// calls. Only ProcessAuthComplete uses it, to look up the listing and its category;
        /// payments, bookings and accounts go through DataHelper instead.
        /// </summary>
        private static EasyList.Data.DAL.Repository.IRepository repo = EasyList.Data.DAL.Repository.RepositorySetup.Setup();

        /// <summary>
        /// Pre-authorises the ad fee on the card and records the attempt as a Payment. It does not
        /// capture funds or create a booking, which happens in ProcessAuthComplete. A zero or
        /// negative amount skips the card entirely and returns success with PaymentID 0, so callers
        /// must treat 0 as no payment to complete or void.
        /// </summary>
        public static ProcessPrivatePaymentResponse ProcessPrivateAd(long accountID, string listingCode, string categoryID, 
            string categoryName, string stateProvince, decimal amount, 
            CreditCardInfo cc, string ip)
        {
            try
            {
                log.Info("Processing Private User ad for listing code: " + listingCode + ", in category: " + categoryName);

                var account = DataHelper.Accounts.SelectSingle(accountID);
                // A missing account ends the call before any gateway contact, so no pre-auth is
                // taken without an account to bill.
                if (account == null)
                {
                    return new ProcessPrivatePaymentResponse {HadErrors = true, Message = "The account does not exist"};
                }

                string description = "Classifieds.example private seller ad in: " + categoryName;
                // One timestamp is shared by the pre-auth record and the payment date.
                // ProcessAuthComplete later uses the stored PreAuthTimestamp as the billing dates,
                // so both stay aligned.
                DateTime paymentTime = DateTime.Now;
                Payment payment = null;
                PreAuthTransactionInfo bankingInfo = null;

                // For example, an amount of 0.00 goes straight to the success response with no
                // Payment row, while 0.01 or more contacts the gateway. cc is only dereferenced
                // inside this branch.
                if (amount > 0.0M)// Only process payment if the user has selected paid ad
                {
                    log.Info("Attempting pre-auth for listing code: " + listingCode + ", amount: " + amount.ToString("C"));

                    // The account's name, email, address, country and vendor accompany the card
                    // data. The complete and void calls pass the vendor again through
                    // payment.Account.Vendor.
                    var pr = PaymentHelper.ProcessPreAuthPayment(amount, cc.CardNumber, cc.SecurityNumber,
                        cc.ExpiryMonth, cc.ExpiryYear, cc.CardHolderName, listingCode,
                        account.FirstName, account.LastName, account.PrimaryEmail,
                        account.Address1, account.PostalCode,
                        description, ip, account.Country, account.Vendor);

                    log.Info("Payment Response: " + pr.ToPropertiesString());

                    // Holds everything the later stages need, chiefly PreAuthAuthorisationCode,
                    // which ProcessAuthComplete and ProcessAuthVoid send back to the gateway.
                    // BookingID starts null, which ProcessAuthComplete reads as meaning the
                    // booking is not yet created.
                    bankingInfo = new PreAuthTransactionInfo
                                      {
                                          BookingID = null,
                                          CardHolderName = cc.CardHolderName,
                                          CardNumber = MaskCardNumber(cc.CardNumber),
                                          IPAddress = ip,
                                          ListingCode = listingCode,
                                          PreAuthTimestamp = paymentTime,
                                          PreAuthResponse = pr,
                                          PreAuthResponseCode = pr.Error,
                                          PreAuthAuthorisationCode = pr.TransactionNumber
                                      };

                    // Insert payment against the account
                    log.Debug("Inserting a payment record against the account..");
                    // The payment is saved whether or not the pre-auth succeeded. A declined card
                    // still leaves a row with status BankFailure, and a successful one stays
                    // Pending until it is completed or voided. PaymentAmount comes from the
                    // gateway's ReturnAmount rather than the requested amount, and that stored
                    // figure is what the complete and void calls send.
                    payment = new Payment
                                  {
                                      AccountID = account.ID,
                                      CurrencyCode = account.BillingCurrencyCode,
                                      IsRefund = false,
                                      PaymentAmount = pr.ReturnAmount,
                                      PaymentDate = paymentTime,
                                      PaymentDescription = "Payment for account " + account.CustomerRef,
                                      PaymentMethodDescription = SafeCreditCardDescription(cc),
                                      PaymentDetailsType = "PreAuthTransactionInfo",
                                      PaymentDetailsVersion = 1.0,
                                      PaymentDetailsXml = bankingInfo.ToXml(),
                                      PaymentMethod = PaymentMethod.CreditCard,
                                      PaymentReference = pr.TransactionNumber,
                                      PaymentStatus = pr.Successful ? PaymentStatus.Pending : PaymentStatus.BankFailure,
                                      NotificationStatus = NotificationStatus.Sent,
                                      VendorID = account.VendorID,
                                      Notes = "Payer IP Address: " + ip
                                  };

                    payment.AddLogItem(account.MemberID, "Created", "The payment item was created");
                    // The saved instance returned by Save replaces the local one, and its ID is
                    // what the success response hands back.
                    payment = payment.Save();

                    // A declined card returns the gateway message to the caller, but only after
                    // the BankFailure row has been saved.
                    if (!pr.Successful) // Exit processing here
                    {
                        log.Debug("PAYMENT FAILED");
                        log.Info("The payment for listing code: " + listingCode + " was unsuccessful, aborting transaction.");
                        return new ProcessPrivatePaymentResponse
                        {
                            HadErrors = true,
                            Message = pr.Message
                        };
                    }
                }
                else
                {
                    log.Info("Processing free ad - payment step skipped");
                }

                // PaymentID is 0 for a free ad. BookingID is always 0 here because the booking is
                // only created at completion.
                return new ProcessPrivatePaymentResponse
                       	{HadErrors = false, Message = "OK", PaymentID = payment == null ? 0 : payment.ID, BookingID = 0, AccountID = account.ID};
            }
            catch (Exception ex)
            {
                // The full exception is logged but replaced by a generic message, so the caller
                // never sees its detail.
                log.Error("Error processing private ad with listing code: " + listingCode + ", Error: " + ex);
                return new ProcessPrivatePaymentResponse { HadErrors = true, Message = "There were errors processing your order" };
            }
        }

        /// <summary>
        /// Captures a pre-authorised payment and, on the first success, provisions the ad as a
        /// Booking, a once-only BillableItem and an active BillableService. It can be called again
        /// on the same payment. The BookingID stored in the XML stops the billing records from
        /// being created twice, while the gateway call, the completion timestamp and the Complete
        /// status are repeated. userName is written into the payment log entries.
        /// </summary>
        public static GenericResponse ProcessAuthComplete(long paymentID, string userName)
        {
            GenericResponse ret;

            try
            {
                var db = DataHelper.GetDbContext();
                var payment = db.Payments.Where(p => p.ID == paymentID).FirstOrDefault();
                // Each check below returns an error response before the gateway is contacted, so a
                // failed lookup leaves the payment unchanged.
                if (payment == null || string.IsNullOrEmpty(payment.PaymentDetailsXml))
                {
                    log.Warn("The payment ID: " + paymentID + "was not found! aborting pre-auth-complete");
                    ret = new GenericResponse {HadErrors = true, Message = "The Payment was not found"};
                    return ret;
                }

                // Rejects payments that were not tagged as pre-auth payments by ProcessPrivateAd.
                if (string.IsNullOrEmpty(payment.PaymentDetailsXml) || payment.PaymentDetailsType != "PreAuthTransactionInfo")
                {
                    log.Warn("The PreaAuthTransactionInfo is missing, aborting pre-auth-complete");
                    ret = new GenericResponse { HadErrors = true, Message = "The Pre-auth transaction info is missing" };
                    return ret;
                }

                // The deserialised record supplies the listing code, authorisation code, IP
                // address and pre-auth timestamp used for everything below.
                var pad = payment.PaymentDetailsXml.ToObjectFromXml<PreAuthTransactionInfo>();
                if (pad == null)
                {
                    log.Warn("The PreAuthTransactionInfo is invalid, aborting pre-auth-complete");
                    ret = new GenericResponse { HadErrors = true, Message = "The Pre-auth transaction info is invalid" };
                    return ret;
                }

                // The listing is found by the code captured at pre-auth time, so it must still
                // exist when the ad is completed.
                var listing = repo.Single<Listings>(l => l.Code == pad.ListingCode);
                if (listing == null)
                {
                    log.Warn("The Listing is invalid, aborting pre-auth-complete. Listing - CategoryID is null");
                    ret = new GenericResponse { HadErrors = true, Message = "The Listing info is invalid" };
                    return ret;
                }

                // A listing with no CatID keeps this new Categories object instead of a lookup.
                // Only a lookup that finds nothing yields null and ends the call.
                var cat = new Categories();
                if (listing.CatID != null)
                {
                    cat = repo.Single<Categories>(c => c.ID == listing.CatID.Value);
                }
                if (cat == null)
                {
                    log.Warn("The Category is invalid, aborting pre-auth-complete. Category is null");
                    ret = new GenericResponse { HadErrors = true, Message = "The Category info is invalid" };
                    return ret;
                }

                // The account is loaded to confirm it exists and to supply MemberID for the log
                // entry written after provisioning.
                var acc = DataHelper.Accounts.SelectSingle(payment.AccountID);
                if(acc == null)
                {
                    log.Warn("The Account is invalid, aborting pre-auth-complete. Account is null");
                    ret = new GenericResponse { HadErrors = true, Message = "The Account info is invalid" };
                    return ret;
                }

                log.Debug("Preforming Auth-Complete for payment ID: " + payment.ID + " with authorisation code: " + pad.PreAuthAuthorisationCode);
                // Sends the stored PaymentAmount, which is the pre-auth's ReturnAmount, together
                // with the pre-auth authorisation code.
                var cr = PaymentHelper.ProcessAuthComplete(payment.PaymentAmount, pad.PreAuthAuthorisationCode, payment.Account.Vendor);
                pad.CompleteResponse = cr;
                pad.CompleteResponseCode = cr.Error;

                // A declined capture still stores the gateway response inside the XML and logs the
                // error, but leaves PaymentStatus as it was, for example Pending.
                if (!cr.Successful)// Auth Complete failed
                {
                    payment.PaymentDetailsXml = pad.ToXml();
                    payment.AddLogItem(userName, "Complete Pre-Auth Failed", cr.Error);
                    payment.Save();
                    ret = new GenericResponse { HadErrors = true, Message = cr.Error };
                    return ret;
                }

                // This is very important - a booking ID means the Complete Pre-Auth has already been called on this payment, 
                // we cannot process the booking or billable item again
                if (pad.BookingID == 0 || pad.BookingID == null)
                {
                    // Insert booking
                    string subject = "Classifieds.example private seller ad in: " + cat.Name;
                    // BookingNumber is AD followed by the listing code; for example, listing code
                    // 12345 gives AD12345.
                    var booking = new Booking
                                      {
                                          AccountID = payment.AccountID,
                                          BookingNumber = string.Format("AD{0}", pad.ListingCode),
                                          DateCreated = DateTime.Now,
                                          Description = subject,
                                          Notes = "Payer IP Address: " + pad.IPAddress
                                      };

                    log.Debug("Creating new booking: " + booking.ToPropertiesString());
                    // The booking is saved first because the billable item is linked through the
                    // booking's ID.
                    booking = booking.Save();

                    // Insert billable item
                    var item = new BillableItem
                                   {
                                       BookingID = booking.ID,
                                       BillingStartDate = pad.PreAuthTimestamp,
                                       BillingEndDate = pad.PreAuthTimestamp,
                                       BilledToDate = null,
                                       BillingFrequency = BillingFrequency.OnceOnly,
                                       DateCreated = pad.PreAuthTimestamp,
                                       NormalPrice = payment.PaymentAmount,
                                       Price = payment.PaymentAmount,
                                       ProductCode = "PrivateAd",
                                       ProductDescription = subject
                                   };

                    log.Debug("Creating new billable item: " + item.ToPropertiesString());
                    // Saving gives the item the ID that the service and the XML record refer to.
                    // Its start, end and creation dates all equal the pre-auth timestamp with
                    // OnceOnly frequency, so the fee is a single charge dated at pre-auth rather
                    // than at capture.
                    item = item.Save();

                    // Add a billable service
                    var s = new BillableService
                                {
                                    AccountID = payment.AccountID,
                                    BillableItemID = item.ID,
                                    Category = cat.Name,
                                    CategoryID = "" + listing.CatID,
                                    Quantity = 1,
                                    Region = listing.LocStateProvince,
                                    ServiceName = "PrivateAd",
                                    ServiceType = "Paid",
                                    Status = ServiceDataItemStatus.Active
                                                       };

                    // The dictionary repeats the listing details as string pairs. The category ID
                    // is turned into text by string concatenation, so a null CatID becomes an
                    // empty string.
                    s.ServiceDictionary.Add("ListingCode", listing.Code);
                    s.ServiceDictionary.Add("CategoryID", "" + listing.CatID);
                    s.ServiceDictionary.Add("CategoryName", cat.Name);
                    s.ServiceDictionary.Add("State", listing.LocStateProvince);
                    s.ServiceDictionary.Add("AdFee", payment.PaymentAmount.ToString());
                    s.ServiceDictionary.Add("IP", pad.IPAddress);

                    log.Debug("Creating a new billable service: " + s.ToPropertiesString());
                    s = s.Save();

                    // Update the transaction details xml
                    pad.BookingID = booking.ID;
                    // These IDs only reach the database when the XML is rewritten and saved below.
                    pad.BillableItemID = item.ID;
                    payment.AddLogItem(acc.MemberID, "Added Booking and BillableItem IDs", string.Format("Booking ID: {0}, Billable Item ID: {1}", booking.ID, item.ID));
                }

                // Update the transaction details xml
                pad.CompleteTimestamp = DateTime.Now;
                pad.CompleteAuthorisationCode = cr.TransactionNumber;
                // The record is serialised after both the provisioning IDs and the completion
                // fields are set, so one save stores them together.
                payment.PaymentDetailsXml = pad.ToXml();
                payment.PaymentStatus = PaymentStatus.Complete;
                payment.AddLogItem(userName, "Complete Pre-Auth Successful", cr.Error);
                payment.Save();

                ret = new GenericResponse { HadErrors = false, Message = "OK" };    
            }
            catch (Exception ex)
            {
                log.Error("Error completing pre-auth: " + ex);
                // Unlike ProcessPrivateAd, this returns the raw exception message to the caller.
                ret = new GenericResponse { HadErrors = true, Message = ex.Message };
            }

            return ret;
        }

        /// <summary>
        /// Releases a pre-authorisation and cancels any booking and billable items that
        /// ProcessAuthComplete created for it. Booking cancellation is best effort: errors there
        /// are logged and the gateway void still runs. CancelledDate on the booking and its items
        /// comes from one timestamp taken at the start.
        /// </summary>
        public static GenericResponse ProcessAuthVoid(long paymentID, string userName, string cancelReason)
        {
            GenericResponse ret;

            try
            {
                var timeNow = DateTime.Now;

                var db = DataHelper.GetDbContext();
                var payment = db.Payments.Where(p => p.ID == paymentID).FirstOrDefault();
                if (payment == null || string.IsNullOrEmpty(payment.PaymentDetailsXml))
                {
                    log.Warn("The payment ID: " + paymentID + "was not found! aborting pre-auth-void");
                    ret = new GenericResponse { HadErrors = true, Message = "The Payment was not found" };
                    return ret;
                }

                if (string.IsNullOrEmpty(payment.PaymentDetailsXml) || payment.PaymentDetailsType != "PreAuthTransactionInfo")
                {
                    log.Warn("The PreaAuthTransactionInfo is missing, aborting pre-auth-void");
                    ret = new GenericResponse { HadErrors = true, Message = "The Pre-auth transaction info is missing" };
                    return ret;
                }

                var pad = payment.PaymentDetailsXml.ToObjectFromXml<PreAuthTransactionInfo>();
                if (pad == null)
                {
                    log.Warn("The PreAuthTransactionInfo is invalid, aborting pre-auth-void");
                    ret = new GenericResponse { HadErrors = true, Message = "The Pre-auth transaction info is invalid" };
                    return ret;
                }

                // Try the booking
                try
                {
                    // A payment that was never completed has a null BookingID, so no booking
                    // matches and only a warning is logged.
                    var booking = db.Bookings.Where(b => b.ID == pad.BookingID).FirstOrDefault();
                    if (booking == null)
                    {
                        log.Warn("The booking ID: " + pad.BookingID + " was not found!");
                    }
                    else
                    {
                        // An already cancelled booking is left alone and its items are not
                        // revisited, so repeating a void adds no further notes or log entries.
                        if (!booking.IsCancelled)
                        {
                            booking.IsCancelled = true;
                            if (string.IsNullOrEmpty(booking.Notes)) booking.Notes = "";
                            booking.Notes += string.Format("{0}Booking cancelled by {1} on {2}", Environment.NewLine, userName, timeNow.ToString());
                            booking.CancelledDate = timeNow;
                            booking.CancelledReason = cancelReason;
                            booking.AddLogItem(userName, "Booking Cancelled", cancelReason);
                            booking.Save();
                            // IDs are taken from the booking's items, and each item is reloaded
                            // from the same context before it is changed. Items that are already
                            // cancelled are skipped.
                            foreach (var itemID in booking.BillableItems.Select(i => i.ID))
                            {
                                var item = db.BillableItems.Where(i => i.ID == itemID).FirstOrDefault();
                                if (item != null && !item.IsCancelled)
                                {
                                    item.IsCancelled = true;
                                    if (string.IsNullOrEmpty(item.Notes)) item.Notes = "";
                                    item.Notes += string.Format("{0}Booking cancelled by {1} on {2}", Environment.NewLine, userName, DateTime.Now.ToString());
                                    item.CancelledDate = timeNow;
                                    item.CancelledReason = cancelReason;
                                    item.AddLogItem(userName, "Booking Cancelled", cancelReason);
                                    item.Save();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Error cancelling a booking or billable item: " + ex);
                }

                log.Debug("Preforming Auth-VOID for payment ID: " + payment.ID + " with authorisation code: " + pad.PreAuthAuthorisationCode);
                // Voids using the same stored amount and pre-auth authorisation code that
                // completion would use.
                var ares = PaymentHelper.ProcessAuthVoid(payment.PaymentAmount, pad.PreAuthAuthorisationCode, payment.Account.Vendor);
                pad.VoidResponse = ares;
                pad.VoidResponseCode = ares.Error;

                // When the void fails, the gateway response is stored, the payment is marked
                // Cancelled and a failure log entry is added before the error is returned.
                if (!ares.Successful)// Auth VOID failed
                {
                    payment.PaymentDetailsXml = pad.ToXml();
                    payment.PaymentStatus = PaymentStatus.Cancelled;
                    payment.AddLogItem("system", "VOID Pre-Auth Failed", ares.Error);
                    payment.Save();
                    ret = new GenericResponse { HadErrors = true, Message = ares.Error };
                    return ret;
                }

                // Update the transaction details xml
                pad.VoidTimestamp = DateTime.Now;
                pad.VoidAuthorisationCode = ares.TransactionNumber;
                payment.PaymentDetailsXml = pad.ToXml();
                payment.PaymentStatus = PaymentStatus.Cancelled;
                // Log entries on this path are attributed to system rather than to userName.
                payment.AddLogItem("system", "VOID pre-auth Successful", ares.Error);
                payment.Save();

                ret = new GenericResponse { HadErrors = false, Message = "OK" };    
            }
            catch (Exception ex)
            {
                log.Error("Error completing pre-auth: " + ex);
                ret = new GenericResponse { HadErrors = true, Message = ex.Message };
            }

            return ret;

        }
        
        /// <summary>
        /// Keeps the last four characters and replaces the rest with x; for example,
        /// 4111111111111111 becomes xxxxxxxxxxxx1111. Null or empty input, or input of four
        /// characters or fewer, is returned as is.
        /// </summary>
        private static string MaskCardNumber(string cardNumber)
        {
            if (string.IsNullOrEmpty(cardNumber) || cardNumber.Length <= 4) return cardNumber;

            return new string('x', cardNumber.Length - 4) + cardNumber.Substring(cardNumber.Length - 4);
        }

        private static string SafeCreditCardDescription(CreditCardInfo cc)
        {
            // A missing card or one with fewer than 15 characters yields a fixed prompt instead of
            // a description, which keeps both Substring calls below in range.
            if (cc == null || string.IsNullOrEmpty(cc.CardNumber) || cc.CardNumber.Length < 15)
            {
                return "Invalid Credit Card - Please update your account preferences";
            }

            // Shows the first six characters and everything from the thirteenth character on. For
            // example, 4111111111111111 gives 411111xxxxxx1111, while a 15-digit number shows only
            // its last three. The expiry month is zero-padded, so month 3 prints 03.
            string s = string.Format("{0} {1}xxxxxx{2} Expires {3}/{4}", cc.CardType,
                        cc.CardNumber.Substring(0, 6), cc.CardNumber.Substring(12),
                        cc.ExpiryMonth.ToString("00"),  cc.ExpiryYear.ToString("00"));

            log.Debug("Formatted CC: " + s);
            return s;
        }

        /// <summary>
        /// Looks up the account by user code and returns all its payments, newest first. Null means
        /// the account was not found or the query failed, so callers must tell it apart from an
        /// empty list.
        /// </summary>
        public static List<Payment> GetUserPayments(string easyListUserCode)
        {
            try
            {
                var db = DataHelper.GetDbContext();
                var acc = db.Accounts.FirstOrDefault(a => a.UserCode == easyListUserCode);
                if (acc == null)
                {
                    log.Error("The account was not found, user code: " + easyListUserCode);
                    return null;
                }

                var payments = acc.Payments.OrderByDescending(p => p.PaymentDate).ToList();
                log.Debug("Returning a list of " + payments.Count + " payments for account code: " + easyListUserCode);
                return payments;
            }
            catch (Exception ex)
            {
                log.Error("Error getting payments for user code: " + easyListUserCode + ": " + ex);
                return null;
            }
        }

        /// <summary>
        /// Works the same as the other overload, but memberID is compared with the account's ID.
        /// </summary>
        public static List<Payment> GetUserPayments(long memberID)
        {
            try
            {
                var db = DataHelper.GetDbContext();
                var acc = db.Accounts.Where(a => a.ID == memberID).FirstOrDefault();
                if (acc == null)
                {
                    log.Error("The account was not found, user account id: " + memberID);
                    return null;
                }

                var payments = acc.Payments.OrderByDescending(p => p.PaymentDate).ToList();
                log.Debug("Returning a list of " + payments.Count + " payments for account id: " + memberID);
                return payments;
            }
            catch (Exception ex)
            {
                log.Error("Error getting payments for user account id: " + memberID + ": " + ex);
                return null;
            }
        }
    }
}
