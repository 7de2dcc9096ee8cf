/*
 * Provisions a new customer from a sales order, and finds or updates existing customers. A new
 * customer gets records in three stores: a billing account saved through the account object, a
 * single sign-on user through SSOHelper, and a listing user through the repository. The listing
 * user also gets a lookup row, a catalog and feed-out settings. UserAccountsProvision runs these
 * steps in a fixed order, because each later record needs a key made by an earlier one: the
 * account, then the shared user code, the sign-on GUID and the catalog hotlist ID.
 * TrySearchMatchingAccounts lists accounts that resemble an order. UpdateExistingAccount copies
 * order details onto the three records of an account the order is already linked to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Componax.Utils;
using Uniquemail.SingleSignOn;
using EasyList.Data.DAL.Repository;
using EasyList.Data.DAL.Repository.Entity;
using VelteVo.Accounts;
using System.Data.SqlClient;
using VelteVo.Sales.DAL;
using AccountsDBDataContext = VelteVo.Sales.DAL.AccountsDBDataContext;
using NLog;

namespace VelteVo.Sales.BLL
{
    /// <summary>
    /// All members are static, and the only shared state is the class logger, so each call works
    /// only from its arguments and the stores it reaches.
    /// </summary>
    public class ProvisionHelper
    {
        /// <summary>
        /// The {0} placeholder receives the sales order ID that was looked up and not found.
        /// </summary>
        private const string AppExceptionMessage = "Sales Order: {0} not found.";
        private const string ProvisionHelperErrorMessage = "VelteVo.Sales.BLL.ProvisionHelper: Error updating existing account: ";
        /// <summary>
        /// Passed to SSOHelper.IsUserNameAvailable as the domain in which the username must still
        /// be free.
        /// </summary>
        private const string EasyListDomainNameString = "listings.example";
        private const string ErrorCreatingAccountMessage = "Error creating account.";
        private const string AccountTypeConst = "Business";
        private const string BillingCurrencyCodeConst = "AUD";
        private const string DefaultCountryCode = "AU";

        private const string ProvisioningNewAccountErrorMessage = "VelteVo.Sales.BLL.ProvisionHelper: Error provisioning new accounts: ";
        private const string ProvisioningSearchMatchingAccountExceptionMessage = "VelteVo.Sales.BLL.ProvisionHelper: Error trying to search matching accounts: ";
        private const string ErrorCreatingSsoUserExceptionMessage = "Error creating sso user account.";
        private const string BusinessUserTypeConst = "Business";
        private const string SystemAccountConst = "System";
        private const string UserActivationStateConst = "NotActivated";
        private const string DefaultGroups = "Manager";
        private const string ELUserAccountCreationExceptionMessage = "Error creating EL user account.";
        private const string PrimaryCatalogueConst = "Primary Catalogue";

        /// <summary>
        /// This key and the value below become the single attribute serialized into the listing
        /// user's TemplateSettingXML.
        /// </summary>
        private const string EmailSellerConst = "EmailSeller";
        private const string EmailSellerAttributeConst = "TradingpostLeadsNotificationDetail";

        static NLog.Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The out parameter is written through to the caller's variable as soon as the account is
        /// saved. A caller that catches a later failure can still read which account was created.
        /// </summary>
        public static void UserAccountsProvision(AccountsDBDataContext context, Guid salesOrderId, string userName, out long accountId)
        {
            // The out parameter must be assigned on every path, and 0 means no account was saved.
            accountId = 0;

            // These start as empty objects rather than null, so the finally block can read acc.ID
            // without a null check on the earliest failures.
            var acc = new VelteVo.Accounts.Account();
            var sso = new User();
            var el = new Users();

            // One GUID serves as the sign-on user's UserID and as the lookup value that links the
            // listing user back to that sign-on user.
            Guid newId = Guid.NewGuid();

            try
            {
                IRepository repo = RepositorySetup.Setup();
                // FirstOrDefault yields null when no order has this ID, which leads to the
                // ApplicationException below.
                var salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (salesOrder == null)
                    throw new System.ApplicationException(string.Format(AppExceptionMessage, salesOrderId));

                // validate username
                var existingELUser = repo.Single<Users>(u => u.UserName == salesOrder.UserName);
                // Throws ApplicationException if the order's username is already taken in the
                // accounts store, the sign-on domain or the listing users checked just above.
                ValidateUsernameExist(repo, salesOrder.UserName, existingELUser);

                var newUserPasscodeGenerator = new PassCodeGenerator(repo);
                // One code is generated here and given to both the sign-on user and the listing
                // user, so the two records can find each other later.
                string newUserCode = newUserPasscodeGenerator.GenerateNewUserPasscode(repo);

                acc = CreateAccount(acc, salesOrder);
                // Set right away, so the caller sees the new account ID even if a later step
                // throws.
                accountId = acc.ID;

                sso = CreateUserSingleSignOn(userName, newId, salesOrder, newUserCode);

                var groups = new List<String>();
                groups.Add(DefaultGroups);
                // The user returned after adding the Manager group replaces sso, so later steps
                // work on that returned user.
                sso = SSOHelper.UpdateUserAndGroups(sso, groups, false, true);

                el = CreateELUser(acc, sso, el, repo, salesOrder, newUserCode);
                // Copies the saved listing user's code onto the sign-on user, and the update call
                // below stores it.
                sso.UserCode = el.UserCode;

                sso = SSOHelper.UpdateUser(sso);

                CreateUserLookups(el, newId, repo);

                // The catalog is returned because the feed-out settings in the next step need its
                // HotlistID.
                ListingCatalog catalog = CreateUserListingCatalog(el, repo, salesOrder);

                CreateFeedOutDistributionSettings(el, repo, catalog);
            }
            catch (System.ApplicationException ex) //App error
            {
                // Only the missing-order and duplicate-username cases throw ApplicationException
                // here. They leave without logging, carrying the message meant for the user.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure is logged with the provisioning prefix, then rethrown
                // unchanged.
                log.Error(ProvisioningNewAccountErrorMessage + ex);
                throw;
            }
            finally
            {
                // acc.ID stays 0 until CreateAccount returns a saved account, so a real ID can
                // replace accountId here but 0 never can.
                if (acc != null && acc.ID != 0)
                {
                    accountId = acc.ID;
                }
            }
        }

        /// <summary>
        /// Links the user code to the catalog's hotlist ID, with SFTP file delivery and the MAIN
        /// listing default. The template, method and FTP fields are left as empty strings.
        /// </summary>
        private static void CreateFeedOutDistributionSettings(Users el, IRepository repo, ListingCatalog cat)
        {
            FeedOutDistSettings FODSetting = new FeedOutDistSettings();
            FODSetting.UserCode = el.UserCode;
            FODSetting.CatalogHotlistID = cat.HotlistID;
            FODSetting.DeliveryDesc = DataFeedOutDestination.File_on_SFTP.ToString();
            FODSetting.FeedOutDistDefaultSetting = DataFeedOutListingDefault.MAIN.ToString();
            FODSetting.InternalUse = false;
            FODSetting.LastEditBy = SystemAccountConst;
            FODSetting.LastEditDT = DateTime.Now;
            FODSetting.FeedOutTemplate = string.Empty;
            FODSetting.DeliveryMethod = string.Empty;
            FODSetting.FTPURL = string.Empty;
            FODSetting.FTPUsername = string.Empty;
            FODSetting.FTPPassword = string.Empty;
            repo.Save(FODSetting);
        }

        /// <summary>
        /// Builds an online catalog capped at 250 with all eight delivery-state flags off, taking
        /// its address from the order.
        /// </summary>
        private static ListingCatalog CreateUserListingCatalog(Users el, IRepository repo, Sales_Order salesOrder)
        {
            ListingCatalog cat = new ListingCatalog();
            cat.OnlineFlag = true;
            cat.CapLimit = 250;
            cat.UserCode = el.UserCode;
            cat.DeliveryStateACT = false;
            cat.DeliveryStateNSW = false;
            cat.DeliveryStateNT = false;
            cat.DeliveryStateQLD = false;
            cat.DeliveryStateSA = false;
            cat.DeliveryStateTAS = false;
            cat.DeliveryStateVIC = false;
            cat.DeliveryStateWA = false;
            cat.DisplayName = PrimaryCatalogueConst;
            // A random 10-character alphanumeric code, which the feed-out settings later reference
            // as CatalogHotlistID.
            cat.HotlistID = PasswordHelper.GenerateAlphaNumericCode(10);
            cat.HotlistUUID = Guid.NewGuid().ToString();
            // Stored as the string "False", not a boolean.
            cat.PriorityListing = "False";
            cat.SellerUUID = el.UserCode;
            // The two address lines are joined with a space. For "1 Main St" and an empty second
            // line, the result is "1 Main St " with a trailing space.
            cat.Street = salesOrder.AddressLine1 + " " + salesOrder.AddressLine2;
            cat.State = salesOrder.StateOrTerritory;
            cat.Postalcode = salesOrder.PostCode;
            cat.City = salesOrder.SuburbOrDistrict;
            repo.Save(cat);

            return cat;
        }

        /// <summary>
        /// Saves one lookup row, named "EasyList", that ties the listing user's _id to the sign-on
        /// user's GUID.
        /// </summary>
        private static void CreateUserLookups(Users el, Guid newId, IRepository repo)
        {
            UserLookups contactType = new UserLookups();
            contactType.ID = 999;
            contactType.LookupName = "EasyList";
            contactType.LookupValue = newId.ToString();
            contactType._UserID = el._id;

            repo.Save(contactType);
        }

        /// <summary>
        /// The incoming el is ignored and replaced by a new Users object. The lead-notification XML
        /// is built first inside a try: if that fails, the XML stays null, the image flag stays
        /// false, and provisioning goes on.
        /// </summary>
        private static Users CreateELUser(VelteVo.Accounts.Account acc, User sso, Users el, IRepository repo, Sales_Order salesOrder, string newUserCode)
        {
            string xmlTradingpostLeadSetting = null;
            bool leadsEmailNotificationAsImage = false;
            try
            {
                List<AttributeInfo> attrList = new List<AttributeInfo>();
                // The list starts empty, so SetAttributeValue takes its append branch and the list
                // holds one attribute.
                attrList = SetAttributeValue(attrList, EmailSellerConst, EmailSellerAttributeConst);

                xmlTradingpostLeadSetting = Utils.ObjectToXML(attrList);
                // Set only after serialization succeeds, so the flag is true only when
                // TemplateSettingXML holds XML.
                leadsEmailNotificationAsImage = true;
            }
            catch (Exception)
            {
                //catch error to continue the provision
            }

            el = new Users
            {
                UserType = BusinessUserTypeConst,
                UserName = salesOrder.UserName,
                IsDisabled = false,
                Email = acc.PrimaryEmail,
                DealerName = salesOrder.CompanyName,
                DealerPhone = salesOrder.ContactPhone,
                DealerLocCountryCode = DefaultCountryCode,
                DealerLocRegion = salesOrder.SuburbOrDistrict,
                DealerLocStateProvince = salesOrder.StateOrTerritory,
                DealerPostCode = salesOrder.PostCode,
                DealerLatitude = 0,
                DealerLongitude = 0,
                YardLocation = string.Empty,
                EnquiryToEmail = salesOrder.ContactEmail,
                EnquiryBCCEmail = string.Empty,
                EnquiryCCEmail = string.Empty,
                EnquiryFromEmailAddress = string.Empty,
                DateCreated = DateTime.Now,
                DateCancelled = null,
                DealerLicense = string.Empty,
                DealerAddress = string.Empty,
                UserCode = newUserCode,
                PasswordMD5 = sso.LoginPassword,
                TemplateSettingXML = xmlTradingpostLeadSetting,
                LeadsEmailNotificationAsImage = leadsEmailNotificationAsImage
            };

            repo.Save(el);

            // An empty _id after saving means the store did not keep the user. The generic
            // Exception is logged and rethrown by UserAccountsProvision.
            if (string.IsNullOrEmpty(el._id))
            {
                throw new Exception(ELUserAccountCreationExceptionMessage);
            }
            return el;
        }

        /// <summary>
        /// The user starts not activated, with a random 16-character password that the user may
        /// change, and with image and video limits of 30 and 10. InsertUser's result replaces the
        /// object, and a null result or an ID of 0 counts as failure.
        /// </summary>
        private static User CreateUserSingleSignOn(string userName, Guid newId, Sales_Order salesOrder, string newUserCode)
        {
            User sso = new User
            {
                RegistrationSiteID = 4,
                UserID = newId,
                LoginName = salesOrder.UserName,
                Address1 = salesOrder.AddressLine1,
                Address2 = salesOrder.AddressLine2,
                CityTown = salesOrder.SuburbOrDistrict,
                CompanyName = salesOrder.CompanyName,
                ContactMobile = salesOrder.ContactMobile,
                ContactPhone = salesOrder.ContactPhone,
                CountryCode = DefaultCountryCode,
                DateCreated = DateTime.Now,
                EmailAddress = salesOrder.ContactEmail,
                FirstName = salesOrder.ContactFirstName,
                LastName = salesOrder.ContactLastName,
                LastEditedBy = userName,
                LastEditedTime = DateTime.Now,
                PasswordHashType = 4,
                LoginPassword = PasswordHelper.GeneratePassword(16),
                PostalCode = salesOrder.PostCode,
                State = salesOrder.StateOrTerritory,
                UserActivationState = UserActivationStateConst,
                UserCanChangePassword = true,
                UserCode = newUserCode,
                UserImageLimit = 30,
                UserVideoLimit = 10,
                UserType = BusinessUserTypeConst,
                Region = salesOrder.StateOrTerritoryName
            };
            sso = SSOHelper.InsertUser(sso);

            if (sso == null || sso.ID == 0)
            {
                throw new Exception(ErrorCreatingSsoUserExceptionMessage);
            }
            return sso;
        }

        /// <summary>
        /// The acc argument is discarded. The saved instance returned by Save is what gets checked
        /// and returned, and a null result or an ID of 0 throws.
        /// </summary>
        private static VelteVo.Accounts.Account CreateAccount(VelteVo.Accounts.Account acc, Sales_Order salesOrder)
        {
            acc = CreateAccountInstance(salesOrder);
            acc = acc.Save();
            if (acc == null || acc.ID == 0)
            {
                throw new Exception(ErrorCreatingAccountMessage);
            }
            return acc;
        }

        /// <summary>
        /// MemberID takes the order's username. TrySearchMatchingAccounts and UpdateExistingAccount
        /// later pass MemberID to SSOHelper.GetUser to reach the sign-on user. Billing is fixed to
        /// AUD with GST, and status, invoice method and payment terms all start as None.
        /// </summary>
        private static VelteVo.Accounts.Account CreateAccountInstance(Sales_Order salesOrder)
        {
            var acc = new VelteVo.Accounts.Account
            {
                AccountType = AccountTypeConst,
                MemberID = salesOrder.UserName,
                VendorID = 1,
                CompanyName = salesOrder.CompanyName,
                FirstName = salesOrder.ContactFirstName,
                LastName = salesOrder.ContactLastName,
                BillingCurrencyCode = BillingCurrencyCodeConst,
                PaysGST = true,
                AccountStatus = AccountStatus.None,
                InvoiceMethod = InvoiceMethod.None,
                Address1 = salesOrder.AddressLine1,
                Address2 = salesOrder.AddressLine2,
                CityTown = salesOrder.SuburbOrDistrict,
                StateProvince = salesOrder.StateOrTerritory,
                StateProvinceName = salesOrder.StateOrTerritoryName,
                PostalCode = salesOrder.PostCode,
                Country = salesOrder.Country,
                ContactPhone = salesOrder.ContactPhone,
                ContactMobile = salesOrder.ContactMobile,
                PrimaryEmail = salesOrder.ContactEmail,
                PaymentTerms = (Int32?)PaymentTerms.None,
            };
            return acc;
        }

        /// <summary>
        /// The order's username must be free in three places: the accounts store, the sign-on
        /// domain, and the listing users passed in by the caller. A hit in any one of them throws.
        /// </summary>
        private static void ValidateUsernameExist(IRepository repo, string salesOrderUserName, Users existingELUser)
        {
            var existingELUsernameAccount = VelteVo.Accounts.DataHelper.Accounts.SelectSingle(salesOrderUserName);
            bool isAvailableInSSO = SSOHelper.IsUserNameAvailable(EasyListDomainNameString, salesOrderUserName);
            if (existingELUsernameAccount != null || !isAvailableInSSO || existingELUser != null)
            {
                StringBuilder sbMessage = GetEmailDuplicateExceptionMessage();
                throw new System.ApplicationException(sbMessage.ToString());
            }
        }

        /// <summary>
        /// The message is three sentences separated by blank lines, because each AppendLine ends
        /// its line.
        /// </summary>
        private static StringBuilder GetEmailDuplicateExceptionMessage()
        {
            StringBuilder sbMessage = new StringBuilder();
            sbMessage.AppendLine("The User Name you entered is already associated with an existing customer account.");
            sbMessage.AppendLine("");
            sbMessage.AppendLine("If you would like to create a new account, please ask the client for an alternative User Name.");
            sbMessage.AppendLine("");
            sbMessage.AppendLine("If you would like to add a sale to an existing account, please use the normal Salesforce process to process this sale.");
            return sbMessage;
        }

        /// <summary>
        /// Returns an empty list when the order is missing, already has an AccountId, or the search
        /// throws (the error is logged). An account matches if any one test holds: same
        /// registration number ignoring spaces, so "12 345 678" equals "12345678"; same company
        /// name ignoring case; same phone; same mobile; same first and last name; or same email.
        /// </summary>
        public static List<VelteVo.Sales.DAL.Account> TrySearchMatchingAccounts(AccountsDBDataContext context, Guid salesOrderId)
        {
            List<VelteVo.Sales.DAL.Account> accounts = null;
            var businessAccounts = new List<VelteVo.Sales.DAL.Account>();
            try
            {
                var salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (salesOrder != null && !salesOrder.AccountId.HasValue)
                {
                    // The query stays deferred until ToList, so the filter below is combined into
                    // it before it runs against the data context.
                    var accs = from a in context.Accounts select a;

                    var matchingAccs = from a in accs
                                       where a.Company_TAC_No.Replace(" ", "") == salesOrder.CompanyRegistrationNumber.Replace(" ", "")
                                       || a.CompanyName.ToLower() == salesOrder.CompanyName.ToLower()
                                       || a.ContactPhone == salesOrder.ContactPhone
                                       || a.ContactMobile == salesOrder.ContactMobile
                                       || (a.FirstName.ToLower() == salesOrder.ContactFirstName.ToLower()
                                       && a.LastName.ToLower() == salesOrder.ContactLastName.ToLower())
                                       ||
                                       (a.PrimaryEmail.ToLower() == salesOrder.ContactEmail.ToLower())

                                       select a;

                    // The matching query runs here.
                    accounts = matchingAccs.ToList();

                    foreach (var acc in accounts)
                    {
                        var user = SSOHelper.GetUser(acc.MemberID);
                        // Only accounts whose sign-on user has the type "Business" are returned.
                        // Any other match is dropped.
                        if (user.UserType == "Business")
                        {
                            businessAccounts.Add(acc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ProvisioningSearchMatchingAccountExceptionMessage + ex);
            }
            return businessAccounts;
        }

        /// <summary>
        /// Updates the first attribute whose Name equals the key, or appends a new one if none
        /// does. The same list instance is returned.
        /// </summary>
        private static List<AttributeInfo> SetAttributeValue(List<AttributeInfo> AttributeList, string AttrKey, string AttrValue)
        {

            if (AttributeList.Where(a => a.Name == AttrKey).FirstOrDefault() != null)
            {
                AttributeList.Where(a => a.Name == AttrKey).FirstOrDefault().Value = AttrValue;
            }
            else
            {
                AttributeList.Add(new AttributeInfo { Name = AttrKey, Value = AttrValue });
            }

            return AttributeList;
        }

        /// <summary>
        /// Return a new user passcode that no existing user has
        /// </summary>
        private static string GenerateNewUserPasscode(IRepository userRepository)
        {
            string newUserPasscode = PasswordHelper.GenerateAlphaNumericCode(8);

            var existingPassFound = userRepository.Single<Users>(u => u.UserCode == newUserPasscode);

            if (existingPassFound != null)
            {
                // On a collision it recurses with a fresh 8-character code. Each attempt costs one
                // repository lookup, until a code not used by any user is found.
                return GenerateNewUserPasscode(userRepository);
            }
            else
                return newUserPasscode;
        }

        /// <summary>
        /// Requires salesOrder.AccountId to have a value: if it is null, .Value throws and the
        /// method returns false. The three stores are saved one after another, so a failure partway
        /// leaves the earlier saves in place, and the error is logged.
        /// </summary>
        public static bool UpdateExistingAccount(Sales_Order salesOrder)
        {
            try
            {
                var repo = RepositorySetup.Setup();
                var accountId = salesOrder.AccountId.Value;
                var acc = AccountHelper.GetAccount(accountId);
                acc.CompanyName = salesOrder.CompanyName;
                acc.FirstName = salesOrder.ContactFirstName;
                acc.LastName = salesOrder.ContactLastName;
                acc.Address1 = salesOrder.AddressLine1;
                acc.Address2 = salesOrder.AddressLine2;
                acc.CityTown = salesOrder.SuburbOrDistrict;
                acc.StateProvince = salesOrder.StateOrTerritory;
                acc.StateProvinceName = salesOrder.StateOrTerritoryName;
                acc.PostalCode = salesOrder.PostCode;
                acc.Country = salesOrder.Country;
                acc.ContactPhone = salesOrder.ContactPhone;
                acc.ContactMobile = salesOrder.ContactMobile;
                acc.PrimaryEmail = salesOrder.ContactEmail;
                acc.Save();

                // The sign-on user is found through the account's MemberID, which
                // CreateAccountInstance set to the username.
                var sso = SSOHelper.GetUser(acc.MemberID);
                sso.Address1 = salesOrder.AddressLine1;
                sso.Address2 = salesOrder.AddressLine2;
                sso.CityTown = salesOrder.SuburbOrDistrict;
                sso.CompanyName = salesOrder.CompanyName;
                sso.ContactMobile = salesOrder.ContactMobile;
                sso.ContactPhone = salesOrder.ContactPhone;
                sso.EmailAddress = salesOrder.ContactEmail;
                sso.FirstName = salesOrder.ContactFirstName;
                sso.LastName = salesOrder.ContactLastName;
                sso.PostalCode = salesOrder.PostCode;
                sso.State = salesOrder.StateOrTerritory;
                sso.Region = salesOrder.StateOrTerritoryName;
                SSOHelper.UpdateUser(sso);

                // The listing user is found through the sign-on user's UserCode, the code that
                // provisioning gave to both records.
                var mg = repo.Single<Users>(x => x.UserCode == sso.UserCode);
                // acc.PrimaryEmail was just set to the order's ContactEmail, so both email fields
                // here get the same address.
                mg.Email = acc.PrimaryEmail;
                mg.DealerName = salesOrder.CompanyName;
                mg.DealerPhone = salesOrder.ContactPhone;
                mg.DealerLocRegion = salesOrder.SuburbOrDistrict;
                mg.DealerLocStateProvince = salesOrder.StateOrTerritory;
                mg.DealerPostCode = salesOrder.PostCode;
                mg.EnquiryToEmail = salesOrder.ContactEmail;
                repo.Save(mg);

                return true;
            }
            catch (Exception ex)
            {
                log.Error(ProvisionHelperErrorMessage + ex);
                return false;
            }
        }
    }
}
