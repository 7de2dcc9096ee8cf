/*
 * Declares the status, type and option codes shared across the accounts code, giving each member
 * an explicit integer. Many members carry a Description attribute with display text that callers
 * can read by reflection, and several enums give extra names to an existing value. Because values
 * are explicit and often sparse, casting a stored integer back yields a named member only for
 * those exact numbers.
 */
using System.Linq;
using System.ComponentModel;


namespace VelteVo.Accounts
{
    /// <summary>
    /// The default of this enum is 0, so an unset field reads as Active rather than None. None is
    /// -1, below every other member.
    /// </summary>
    public enum AccountStatus
    {
        Active = 0,
        Suspended = 10,
        Cancelled = 20,
        Deleted = 30,
        None = -1
    }

    public enum AgencyInvoicingSchedule
    {
        Monthly = 0,
        Fortnightly = 1
    }
    
    public enum AgencyType
    {
        [Description("Vendor")]
        Vendor = 0,
        [Description("Sales Agency")]
        SalesAgency = 10,
        [Description("Design Contractor")]
        Contractor = 20,
        [Description("Sales Referrer")]
        SalesReferrer = 30,
        [Description("Partner Reseller")]
        Reseller = 100
    }
    public enum BillableItemStatus
    {
        Active = 0,
        Completed = 10,
        Suspended = 20,
        Cancelled = 30,
        Deleted = 100
    }
    /// <summary>
    /// The values are 0, 7, 30 and 365, not consecutive, so casting an int such as 1 gives an
    /// unnamed value.
    /// </summary>
    public enum BillingFrequency
    {
        [Description("Once Only")]
        OnceOnly = 0,
        [Description("Weekly")]
        Weekly = 7,
        [Description("Monthly")]
        Monthly = 30,
        [Description("Yearly")]
        Yearly = 365
    }


    public enum BillingStartMilestone
    {
        [Description("Not Applicable")]
        NotApplicable = 0,
        [Description("Billing starts upon placing order")]
        UponOrder = 10,
        [Description("Billing starts when the mock-up is approved")]
        UponMockup = 20,
        [Description("Billing starts when the project is completed")]
        UponCompletion = 30,
    }

    public enum BillingStartType
    {
        [Description("Billing starts on a specified date")]
        Date = 0,
        [Description("Billing is triggered by a milestone event")]
        Milestone = 10,
        [Description("Billing is started manually")]
        Manual = 20
    }
    /// <summary>
    /// Unlike the other status enums here, this one numbers its members consecutively from 0 to 4.
    /// </summary>
    public enum CommissionBillingStatus
    {
        [Description("Active")]
        Active = 0,
        [Description("Completed")]
        Completed = 1,
        [Description("Pending")]
        Pending = 2,
        [Description("Suspended")]
        Suspended = 3,
        [Description("Cancelled")]
        Cancelled = 4
    }
    /// <summary>
    /// The 500 to 510 block groups the cancelled and suspended states apart from the 0 to 21
    /// progress states, so a range test such as status &gt;= 500 selects them. Paid is 21, one
    /// above Invoiced.
    /// </summary>
    public enum CommissionStatus
    {
        [Description("Awaiting Customer Payment")]
        CustomerPaymentPending = 0,
        [Description("Awaiting Customer Invoice")]
        CustomerInvoicePending = 1,
        [Description("Customer Payment Received - Approved for next invoice")]
        NotInvoiced = 10,
        [Description("Invoiced - Awaiting Payment")]
        Invoiced = 20,
        [Description("Commission Paid")]
        Paid = 21,
        [Description("Customer Account Cancelled")]
        CustomerAccountCancelled = 500,
        [Description("Customer Invoice Cancelled")]
        CustomerInvoiceCancelled = 501,
        [Description("Associated Service Cancelled")]
        BillableItemCancelled = 502,
        [Description("Associated Service Suspended")]
        BillableItemSuspended = 503,
        [Description("Agency Status Cancelled")]
        AgencyCancelled = 510,
        
    }
    /// <summary>
    /// Creating is 0, so it is also the value of an unset field, and its display text reads
    /// Compiling.
    /// </summary>
    public enum InvoiceStatus
    {
        [Description("Compiling")]
        Creating = 0,
        [Description("Unpaid")]
        Unpaid = 20,
        [Description("Pending")]
        Pending = 30,
        [Description("Paid")]
        Paid = 100,
        [Description("Paid from credit")]
        PaidFromCredit = 110,
        [Description("Paid from payment and credit")]
        PaidFromPaymentAndCredit = 120,
        [Description("Cancelled")]
        Cancelled = 500,
        [Description("Credited back")]
        Credited = 510
    }
    public enum InvoiceMethod
    {
        Email = 0,
        SomeHardcodedValueAddedThatHasNoMeaning = 1,
        Post = 10,
        EmailAndPost = 20,
        None = -1
    }
    /// <summary>
    /// None is the only member and is also the type's default.
    /// </summary>
    public enum PaymentTerms
    {
        None = 0
    }
    /// <summary>
    /// NotSent is a second name for 0, the same value as Unsent, so ToString on 0 may print either
    /// name.
    /// </summary>
    public enum NotificationStatus
    {
        Unsent = 0,
        Sent = 100,
        UpdateUnsent = 10,
        UpdateSent = 110,
        Received = 200,
        Error = 500,
        NotSent = Unsent
    }
    public enum PaymentMethod 
    {
        [Description("Credit Card")]
        CreditCard = 0,
        [Description("Cheque")]
        Cheque = 1,
        [Description("Cash")]
        Cash = 2,
        [Description("Pay Pal")]
        PayPal = 3,
        [Description("Direct Debit")]
        DirectDebit = 4,
        [Description("BPay")]
        BPay = 5,
        [Description("Other Payment Method")]
        Other = 6
    }
    /// <summary>
    /// Cancelled is 200 though declared after Failed, so declaration order is not numeric order.
    /// The last five names are aliases with no Description of their own: Approved and Paid both
    /// equal Complete (100), so ToString on 100 may return any of the three names, and a
    /// Description read through an alias name finds none.
    /// </summary>
    public enum PaymentStatus
    {
        [Description("Pending Confirmation")]
        Pending = 0,
        [Description("Payment Incomplete")]
        Incomplete = 10,
        [Description("Payment Successful")]
        Complete = 100,
        [Description("Payment Failed")]
        Failed = 500,
        [Description("Payment Cancelled")]
        Cancelled = 200,
        [Description("Payment Refunded")]
        Refunded = 400,
        Pre_Authorised = Pending,
        Approved = Complete,
        Paid = Complete,
        Error = Failed,
        BankFailure = Failed
    }

    /// <summary>
    /// Provisioning is 5, after Cancelled, so a test such as status &lt; Cancelling does not
    /// include it.
    /// </summary>
    public enum ServiceDataItemStatus
    {
        Active = 0,
        Suspending = 1,
        Suspended = 2,
        Cancelling = 3,
        Cancelled = 4,
        Provisioning = 5
    }
    public enum ServiceDataItemType
    {
        [Description("Email Services")]
        Email = 0,
        [Description("Domain Registration")]
        Domain = 1,
        [Description("Website Hosting")]
        Website = 2,
        [Description("SEO Management Services")]
        SEO = 3,
        [Description("SEM Management Services")]
        SEM = 4,
        [Description("SSL Certificate Registration")]
        SSL = 5,
        [Description("Content Maintenance")]
        ContentMaintenance = 6,
        [Description("Design Services")]
        DesignServices = 7,
        [Description("Website Build")]
        WebsiteBuild = 8,
        [Description("Website Updates")]
        WebsiteUpdates = 9,
        [Description("Printing Services")]
        Printing = 10,
        [Description("Retail Listing")]
        RetailListing = 11,
        [Description("Commercial Catalogue")]
        CommercialCatalogue = 12,
        [Description("Slideshow Video")]
        SlideshowVideo = 13,
        [Description("Top Spot")]
        TopSpot = 14,
        [Description("Highlight Listing")]
        HighlightListing = 15,
    }

}
