// STAND-IN: a plain replacement for the loyalty platform's entity types (statuses, participants,
// points-bank inputs and results, and the plug-in interface). Only the members that the plug-in
// reads or sets are here.
using System.Collections.ObjectModel;
using Maritz.MMS.Entities.Billing;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework.Entities;

namespace Maritz.MMS.Entities.Core
{
    public class ServiceStatus
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public Collection<string> DetailedMessage { get; set; }
        public string DisplayMessage { get; set; }
    }

    public class Item
    {
        public ItemInformation itemInformation { get; set; }
        public PricingInformation pricingInformation { get; set; }
        public CatalogInformation catalogInformation { get; set; }
    }

    public class ItemInformation
    {
        public string orderItemLineNumber { get; set; }
        public string quantity { get; set; }
    }

    public class CatalogInformation
    {
        public string catalogItemDescription { get; set; }
    }
}

namespace Maritz.MMS.Entities.Billing
{
    public class PricingInformation
    {
        public Collection<BillableComponent> billableComponents { get; set; }
    }

    public class BillableComponent
    {
        public string componentName { get; set; }
        public string componentValue { get; set; }
    }
}

namespace Maritz.MMS.Entities.Participant
{
    public class ParticipantIdentity
    {
        public string accountIdentifier { get; set; }
        public string accountPassword { get; set; }
    }

    public class Participant
    {
        public ParticipantIdentity participantIdentity { get; set; }
        public ParticipantPointBalance pointBalance { get; set; }
        public IndividualInformation contactInformation { get; set; }
    }

    public class ParticipantPointBalance
    {
        public string pointBalance { get; set; }
    }

    public class IndividualInformation
    {
        public ParticipantDemographics contactInformation { get; set; }
    }

    public class ParticipantDemographics
    {
        public ContactName contactName { get; set; }
        public Collection<Address> addresses { get; set; }
        public Collection<ContactNumber> contactNumbers { get; set; }
        public string emailAddress { get; set; }
    }

    public class ContactName
    {
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
    }

    public class Address
    {
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressLine3 { get; set; }
        public string city { get; set; }
        public string postalCode { get; set; }
        public string stateProvince { get; set; }
        public string countryCode { get; set; }
        public string addressType { get; set; }
    }

    public class ContactNumber
    {
        public string phoneNumber { get; set; }
        public PhoneType phoneType { get; set; }
    }

    public enum PhoneType
    {
        Home,
        Mobile
    }
}

namespace Maritz.MMS.Entities.Performance
{
    public class TransactionInformation
    {
        public string transactionReferenceCode { get; set; }
    }
}

namespace Maritz.MMS.Entities.PointsBank
{
    /// <summary>
    /// What every points-bank result carries: the status of the call.
    /// </summary>
    public abstract class SearchResultBase
    {
        public ServiceStatus status { get; set; }
    }

    public class PointBalanceSearchResult : SearchResultBase
    {
        public Participant.Participant participant { get; set; }
    }

    public class AccountInfoSearchResult : SearchResultBase
    {
        public Participant.Participant participant { get; set; }
    }

    public class DemographicsSearchResult : SearchResultBase
    {
        public Participant.Participant participant { get; set; }
    }

    public class RedeemPointsSearchResult : SearchResultBase
    {
        public TransactionInformation transactionInformation { get; set; }
    }

    public class CancelPointsSearchResult : SearchResultBase { }
    public class IssuePointsSearchResult : SearchResultBase { }
    public class ReturnPointsSearchResult : SearchResultBase { }
    public class ReversePointsSearchResult : SearchResultBase { }
    public class TransactionSearchResult : SearchResultBase { }
    public class HoldPointsSearchResult : SearchResultBase { }
    public class ServiceStausSearchResult : SearchResultBase { }

    public class CancelPointsSearchOptions { }
    public class IssuePointsSearchOptions { }
    public class ReturnPointsSearchOptions { }
    public class ReversePointsSearchOptions { }
    public class TransactionSearchOptions { }
    public class HoldPointsSearchOptions { }
    public class ServiceStatusCheckSearchOptions { }

    public class RedeemPointsSearchOptions
    {
        public Participant.ParticipantIdentity participantIdentity { get; set; }
        public RedemptionDetails redemptionDetails { get; set; }
    }

    public class RedemptionDetails
    {
        public OrderInformation orderInformation { get; set; }
        public RedemptionInformation redemptionInformation { get; set; }
        public Collection<Item> items { get; set; }
    }

    public class OrderInformation
    {
        public string currentOrderId { get; set; }
    }

    public class RedemptionInformation
    {
        public string pointAmount { get; set; }
        public Collection<AccountParm> redeemParms { get; set; }
    }

    public class AccountParm
    {
        public string parmName { get; set; }
        public string parmValue { get; set; }
    }
}

namespace Maritz.MMS.Entities.Performance.Interfaces
{
    /// <summary>
    /// The points-bank operations that the platform calls on a provider.
    /// </summary>
    public interface IPointsBankImpl
    {
        PointBalanceSearchResult PointBalance(ImplementationDataObject data);
        AccountInfoSearchResult AccountInfo(ImplementationDataObject data);
        CancelPointsSearchResult CancelPoints(ImplementationDataObject data);
        DemographicsSearchResult Demographics(ImplementationDataObject data);
        IssuePointsSearchResult IssuePoints(ImplementationDataObject data);
        RedeemPointsSearchResult RedeemPoints(ImplementationDataObject data);
        ReturnPointsSearchResult ReturnPoints(ImplementationDataObject data);
        ReversePointsSearchResult ReversePoints(ImplementationDataObject data);
        TransactionSearchResult TransactionHistory(ImplementationDataObject data);
        HoldPointsSearchResult HoldPoints(ImplementationDataObject data);
        ServiceStausSearchResult ServiceStatusCheck(ImplementationDataObject data);
    }
}
