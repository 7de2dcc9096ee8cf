-- AccountsDB: the tables the VelteVo.Accounts and VelteVo.Sales entities map, and SP_UpdateAccountStatus.

CREATE TABLE [dbo].[Payments] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [AccountID] BigInt NOT NULL,
    [VendorID] BigInt,
    [PaymentMethodID] Int NOT NULL,
    [PaymentStatusID] Int NOT NULL,
    [NotificationStatusID] Int NOT NULL,
    [PaymentDate] DateTime NOT NULL,
    [PaymentDescription] NVarChar(200) NOT NULL,
    [StatusDescription] NVarChar(200) NOT NULL,
    [PaymentMethodDescription] NVarChar(200) NOT NULL,
    [PaymentAmount] Money NOT NULL,
    [CurrencyCode] NVarChar(3) NOT NULL,
    [IsRefund] Bit NOT NULL,
    [RefundedPaymentID] BigInt,
    [IsInvoicePayment] Bit NOT NULL,
    [PaidInvoiceID] BigInt,
    [PaymentReference] NVarChar(50) NOT NULL,
    [PaymentDetailsType] NVarChar(50),
    [PaymentDetailsVersion] Float,
    [PaymentDetailsXml] NText,
    [Notes] NText,
    [LogDataXml] NText
)
GO

CREATE TABLE [dbo].[Invoices] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [AccountID] BigInt NOT NULL,
    [VendorID] BigInt,
    [InvoiceStatusID] Int NOT NULL,
    [IsPDFGenerated] Bit NOT NULL,
    [InvoicePDFPath] NVarChar(MAX),
    [EmailInvoiceStatusID] Int NOT NULL,
    [PrintedInvoiceStatsuID] Int NOT NULL,
    [IssueDate] Date NOT NULL,
    [DueDate] Date NOT NULL,
    [AutoPayDate] Date,
    [ServicePeriod] NVarChar(50) NOT NULL,
    [CurrencyCode] NVarChar(3) NOT NULL,
    [SubTotal] Money NOT NULL,
    [SubTotalExGST] Money NOT NULL,
    [DiscountPercent] Money NOT NULL,
    [Discount] Money NOT NULL,
    [TotalAmount] Money NOT NULL,
    [TaxAmount] Money NOT NULL,
    [OverdueAmount] Money NOT NULL,
    [IsCreditNote] Bit NOT NULL,
    [CreditedInvoiceID] BigInt,
    [BillingAttempts] Int NOT NULL,
    [NextBillingAttempt] DateTime,
    [Notes] NText,
    [LogDataXml] NText,
    [FromDate] Date NOT NULL,
    [ToDate] Date NOT NULL
)
GO

CREATE TABLE [dbo].[Commissions] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [BillableItemID] BigInt NOT NULL,
    [PayerID] BigInt NOT NULL,
    [BillerID] BigInt NOT NULL,
    [Description] NVarChar(200) NOT NULL,
    [Value] Money NOT NULL,
    [IsCancelled] Bit NOT NULL,
    [LogDataXml] NText
)
GO

CREATE TABLE [dbo].[BillableItems] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [BookingID] BigInt NOT NULL,
    [DateCreated] DateTime NOT NULL,
    [BillingStartDate] Date NOT NULL,
    [BillingEndDate] Date,
    [BilledToDate] Date,
    [BillingFrequencyID] Int,
    [ProductCode] NVarChar(100),
    [ProductDescription] NText NOT NULL,
    [NormalPrice] Money,
    [Price] Money NOT NULL,
    [IsCancelled] Bit NOT NULL,
    [CancelledDate] DateTime,
    [CancelledReason] NText,
    [AttachmentType] NVarChar(50),
    [AttachmentFileName] NVarChar(250),
    [AttachmentValue] NText,
    [LogDataXml] NText,
    [Notes] NText
)
GO

CREATE TABLE [dbo].[InvoiceBillableItems] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [InvoiceID] BigInt NOT NULL,
    [BillableItemID] BigInt NOT NULL,
    [BookingID] BigInt NOT NULL,
    [BookingNumber] NVarChar(200) NOT NULL,
    [BookingDescription] NVarChar(MAX) NOT NULL,
    [ItemDescription] NVarChar(MAX) NOT NULL,
    [NormalPrice] Money,
    [ItemPrice] Money NOT NULL,
    [Qty] Int NOT NULL,
    [Days] Int NOT NULL,
    [TotalPrice] Money NOT NULL,
    [FromDate] Date,
    [ToDate] Date,
    [IsCommission] Bit NOT NULL,
    [AgencyClientAccountNumber] NVarChar(50),
    [AgencyClientName] NVarChar(300)
)
GO

CREATE TABLE [dbo].[Vendors] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [Name] NVarChar(50) NOT NULL,
    [AgencyID] BigInt NOT NULL,
    [EwayAccountID] NVarChar(20) NOT NULL,
    [SSOWebsiteName] NVarChar(50) NOT NULL,
    [InvoiceEmailTemplate] NVarChar(100),
    [FirstReminderEmailTemplate] NVarChar(100),
    [SecondReminderEmailTemplate] NVarChar(100),
    [FinalReminderEmailTemplate] NVarChar(100),
    [ServicesSuspendedEmailTemplate] NVarChar(100),
    [ServicesCancelledEmailTemplate] NVarChar(100),
    [CreditCardExpiringEmailTemplate] NVarChar(100),
    [BPayBillerCode] NVarChar(100)
)
GO

CREATE TABLE [dbo].[Accounts] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [VendorID] BigInt NOT NULL,
    [CustomerRef] NVarChar(20) NOT NULL,
    [MemberID] NVarChar(200),
    [AgencyID] BigInt,
    [ParentAccountID] BigInt,
    [AccountStatusID] Int NOT NULL,
    [InvoiceMethodID] Int NOT NULL,
    [DiscountPercent] Money,
    [CompanyName] NVarChar(100),
    [Title] NVarChar(30),
    [FirstName] NVarChar(50),
    [LastName] NVarChar(50),
    [Address1] NVarChar(200),
    [Address2] NVarChar(200),
    [CityTown] NVarChar(50),
    [StateProvince] NVarChar(50),
    [StateProvinceName] NVarChar(200),
    [Country] NVarChar(50),
    [PostalCode] NVarChar(50),
    [BillingContactName] NVarChar(100),
    [ContactMobile] NVarChar(50),
    [ContactPhone] NVarChar(50),
    [PrimaryEmail] NVarChar(100) NOT NULL,
    [SecondaryEmail] NVarChar(100),
    [ContactFax] NVarChar(50),
    [Notes] NText,
    [TotalInvoiced] Money NOT NULL,
    [TotalPaid] Money NOT NULL,
    [BillingCurrencyCode] NVarChar(3) NOT NULL,
    [PaysGST] Bit NOT NULL,
    [PaymentMethod] NVarChar(50),
    [PaymentMethodVersion] Float,
    [PaymentMethodData] NText,
    [PaymentPreference] NVarChar(30),
    [PaymentBonus1] NVarChar(30),
    [PaymentBonus2] NVarChar(30),
    [AltPaymentMethod] NVarChar(50),
    [AltPaymentMethodVersion] Float,
    [AltPaymentMethodData] NText,
    [LogDataXml] NText,
    [TP_SellerUUID] NVarChar(100),
    [TP_BusinessPartnerNo] NVarChar(100),
    [TP_Anniversary] NVarChar(100),
    [TP_SENSIS] NVarChar(100),
    [TP_URL] NVarChar(100),
    [SalesLead_Type] NVarChar(100),
    [SalesLead_Email] NVarChar(MAX),
    [SalesLead_Phone] NVarChar(200),
    [Display_CompanyName] NVarChar(100),
    [Display_Address1] NVarChar(200),
    [Display_Address2] NVarChar(200),
    [Display_CityTown] NVarChar(50),
    [Display_StateProvince] NVarChar(50),
    [Display_StateProvinceName] NVarChar(200),
    [Display_Country] NVarChar(50),
    [Display_PostalCode] NVarChar(50),
    [Display_ContactMobile] NVarChar(50),
    [Display_ContactPhone] NVarChar(50),
    [Display_PrimaryEmail] NVarChar(100),
    [Display_MapCode] NVarChar(200),
    [Company_TAC_Type] NVarChar(20),
    [Company_TAC_No] NVarChar(50),
    [Company_Dealer_License] NVarChar(50),
    [AccountManager] BigInt,
    [UserCode] NVarChar(20),
    [ActiveStatus] NVarChar(50),
    [TP_Password] NVarChar(50),
    [PaymentTerms] Int,
    [GracePeriod] Int,
    [FirstNoticeDate] Date,
    [FirstNoticeSent] Bit,
    [SecondNoticeDate] Date,
    [SecondNoticeSent] Bit,
    [FinalNoticeDate] Date,
    [FinalNoticeSent] Bit,
    [ServiceCutoffDate] Date,
    [LastBillingDate] Date,
    [NextBillingDate] Date,
    [AccountType] NVarChar(50),
    [CustomerTokenId] BigInt
)
GO

CREATE TABLE [dbo].[InvoicePayments] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [InvoiceID] BigInt NOT NULL,
    [PaymentID] BigInt NOT NULL
)
GO

CREATE TABLE [dbo].[AccountNotes] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [AccountID] BigInt NOT NULL
)
GO

CREATE TABLE [dbo].[BillableServices] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [AccountID] BigInt NOT NULL,
    [BillableItemID] BigInt NOT NULL,
    [ServiceName] NVarChar(100),
    [ServiceType] NVarChar(50),
    [Category] NVarChar(100),
    [CategoryID] NVarChar(50),
    [Region] NVarChar(100),
    [Quantity] Int NOT NULL,
    [Status] Int NOT NULL,
    [ServiceData] NText
)
GO

CREATE TABLE [dbo].[Bookings] (
    [ID] BigInt NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [AccountID] BigInt NOT NULL,
    [BookingNumber] NVarChar(200) NOT NULL,
    [DateCreated] DateTime NOT NULL,
    [Description] NText,
    [Notes] NText,
    [IsCancelled] Bit NOT NULL,
    [CancelledDate] DateTime,
    [CancelledReason] NText,
    [LogDataXml] NText
)
GO

CREATE TABLE [dbo].[Sales_Products] (
    [Id] UniqueIdentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
    [ParentId] UniqueIdentifier,
    [Code] NVarChar(100) NOT NULL,
    [Description] NVarChar(500) NOT NULL,
    [RetailPrice] Money,
    [FloorPrice] Money,
    [RetailPriceMonthly] Money,
    [FloorPriceMonthly] Money,
    [RetailPriceWeekly] Money,
    [FloorPriceWeekly] Money,
    [Creator] NVarChar(100),
    [Created] DateTime NOT NULL,
    [Modifier] NVarChar(100),
    [Modified] DateTime
)
GO

CREATE TABLE [dbo].[Sales_Orders] (
    [Id] UniqueIdentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
    [AccountId] BigInt,
    [IsExistingAccount] Bit NOT NULL,
    [SalesRep] NVarChar(100) NOT NULL,
    [CompanyName] NVarChar(100),
    [ContactFirstName] NVarChar(50),
    [ContactLastName] NVarChar(50),
    [ContactPosition] NVarChar(100),
    [CompanyRegistrationType] NVarChar(20),
    [CompanyRegistrationNumber] NVarChar(50),
    [AddressLine1] NVarChar(100),
    [AddressLine2] NVarChar(100),
    [Country] NVarChar(50),
    [StateOrTerritory] NVarChar(50),
    [StateOrTerritoryName] NVarChar(200),
    [PostCode] NVarChar(50),
    [SuburbOrDistrict] NVarChar(50),
    [ContactPhone] NVarChar(50),
    [ContactMobile] NVarChar(50),
    [ContactEmail] NVarChar(50),
    [OrderStatus] NVarChar(50) NOT NULL,
    [CreatedDate] DateTime NOT NULL,
    [CreatedBy] NVarChar(50) NOT NULL,
    [SubmittedDate] DateTime,
    [SubmittedBy] NVarChar(100),
    [ResubmittedDate] DateTime,
    [ResubmittedBy] NVarChar(100),
    [AcceptedDate] DateTime,
    [AcceptedBy] NVarChar(100),
    [AcceptedByIP] NVarChar(50),
    [PaymentMethod] NVarChar(50),
    [PaymentMethodComments] NVarChar(MAX),
    [PaymentSchedule] NVarChar(50),
    [PaymentScheduleComments] NVarChar(MAX),
    [AcceptanceMethod] NVarChar(50),
    [AcceptanceEmail] NVarChar(50),
    [AcceptanceMobile] NVarChar(50),
    [PaymentStatus] NVarChar(50),
    [PaymentId] BigInt,
    [OrderComments] NVarChar(MAX),
    [ProvisioningComments] NVarChar(MAX),
    [FeedIn] Bit,
    [FeedOut] Bit,
    [DomainType] Int,
    [DomainName] NVarChar(MAX),
    [UserName] NVarChar(MAX)
)
GO

CREATE TABLE [dbo].[Sales_OrderItems] (
    [Id] UniqueIdentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
    [OrderId] UniqueIdentifier NOT NULL,
    [ProductCode] NVarChar(100),
    [PriceType] NVarChar(20),
    [RetailPrice] Money NOT NULL,
    [SalePrice] Money NOT NULL,
    [ChargePrice] Money NOT NULL
)
GO

CREATE TABLE [dbo].[Sales_OrderHistories] (
    [Id] UniqueIdentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
    [OrderId] UniqueIdentifier NOT NULL,
    [OrderStatus] NVarChar(50),
    [Action] NVarChar(200),
    [UserName] NVarChar(100),
    [Timestamp] DateTime NOT NULL
)
GO
CREATE PROCEDURE [dbo].[SP_UpdateAccountStatus]
    @memberId NVarChar(200),
    @status Int,
    @logData NText
AS
BEGIN
    UPDATE [dbo].[Accounts] SET [AccountStatusID] = @status, [LogDataXml] = @logData WHERE [MemberID] = @memberId
    RETURN @@ROWCOUNT
END
GO
