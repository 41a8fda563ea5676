using CYRABEX.CYRABEXRequestResponse;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace CYRABEX.CYRABEXRequestResponse
{
    public class OTA_ReadRQ
    {
        public string MembershipID { get; set; }
        public string surname { get; set; }
        public int ProductID { get; set; }

        public int redeemedPointsTotal { get; set; }
        public string orderDescription { get; set; }

        public int pointsDeposited { get; set; }
        public List<LineItems> lineItems { get; set; }
    }

    public class LineItems
    {
        public string awardID { get; set; }
        public string catalogID { get; set; }

        public string awardShortDescription { get; set; }

        public string awardLongDescription { get; set; }
        public string awardType { get; set; }
        public int quantity { get; set; }

        public float companyCost { get; set; }
        public float awardPointsCost { get; set; }
    }

    public class Success
    {
        public bool success = true;
    }

    public class Error
    {
        public string type { get; set; }
        public string shortText { get; set; }
        public string code { get; set; }
        public string status { get; set; }
        public string value { get; set; }
    }

    public class Errors
    {
        public List<Error> error { get; set; }
    }

    public class Access
    {
        public string actionType { get; set; }
        public long actionDateTime { get; set; }
        public string id { get; set; }
    }

    public class CompanyName
    {
        public string value { get; set; }
    }

    public class Address
    {
        public List<string> addressLine { get; set; }
        public string cityName { get; set; }
        public string postalCode { get; set; }
        public StateProv stateProv { get; set; }
        public CountryName countryName { get; set; }
        public CompanyName companyName { get; set; }
        public bool defaultInd { get; set; }
        public List<object> bldgRoom { get; set; }
        public string type { get; set; }
        public bool formattedInd { get; set; }
    }

    public class Accesses
    {
        public List<Access> access { get; set; }
    }

    public class PersonName
    {
        public List<object> namePrefix { get; set; }
        public List<string> givenName { get; set; }
        public List<string> middleName { get; set; }
        public string surname { get; set; }
        public List<object> nameSuffix { get; set; }
        public List<string> nameTitle { get; set; }
    }

    public class CustLoyalty
    {
        public List<object> vendorCode { get; set; }
        public string loyalLevel { get; set; }
        public long signupDate { get; set; }
        public string membershipID { get; set; }
    }

    public class Customer
    {
        public PersonName personName { get; set; }
        public List<Telephone> telephone { get; set; }
        public List<string> email { get; set; }
        public List<Address> address { get; set; }
        public List<object> url { get; set; }
        public List<object> citizenCountryName { get; set; }
        public List<object> physChallName { get; set; }
        public List<object> petInfo { get; set; }
        public List<object> paymentForm { get; set; }
        public List<object> relatedTraveler { get; set; }
        public List<object> contactPerson { get; set; }
        public List<object> document { get; set; }
        public List<CustLoyalty> custLoyalty { get; set; }
        public List<object> employeeInfo { get; set; }
        public List<string> tpaExtensions { get; set; }
    }

    public class StateProv
    {
        public string value { get; set; }
        public string stateCode { get; set; }
    }

    public class CountryName
    {
        public string value { get; set; }
        public string code { get; set; }
    }

    public class Telephone
    {
        public string phoneLocationType { get; set; }
        public string phoneNumber { get; set; }
    }

    public class TpaExtensions
    {
        public MemberShip memberShip { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05", IsNullable = false)]
    public class MemberShip
    {

        private string memberTypeField;

        private int pointsBalanceField;

        private int pointsNextLevelField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MemberType
        {
            get
            {
                return this.memberTypeField;
            }
            set
            {
                this.memberTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PointsBalance
        {
            get
            {
                return this.pointsBalanceField;
            }
            set
            {
                this.pointsBalanceField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PointsNextLevel
        {
            get
            {
                return this.pointsNextLevelField;
            }
            set
            {
                this.pointsNextLevelField = value;
            }
        }
    }

    public class Profile
    {
        public Accesses accesses { get; set; }
        public Customer customer { get; set; }
        public List<object> userID { get; set; }
        public string shareAllSynchInd { get; set; }
        public string shareAllMarketInd { get; set; }
    }

    public class ProfileInfo
    {
        public Profile profile { get; set; }
    }

    public class Profiles
    {
        public List<ProfileInfo> profileInfo { get; set; }
    }

    public class OTA_ProfileReadRS
    {
        public Success success { get; set; }
        public Errors errors { get; set; }
        public Profiles profiles { get; set; }

        public string target { get; set; }

        public double version { get; set; }

        public string transactionIdentifier { get; set; }
    }

    public class FullMemberProfileRequest : OTA_ReadRQ
    {

        public string pin { get; set; }
    }

    public class FullMemberProfileResponse : OTA_ProfileReadRS
    {

        public class Access
        {
            public string actionType { get; set; }
            public long actionDateTime { get; set; }
            public string id { get; set; }
        }

        public class Accesses
        {
            public List<Access> access { get; set; }
        }

        public class PersonName
        {
            public List<object> namePrefix { get; set; }
            public List<string> givenName { get; set; }
            public List<object> middleName { get; set; }
            public string surname { get; set; }
            public List<object> nameSuffix { get; set; }
            public List<string> nameTitle { get; set; }
        }

        public class CompanyName
        {
            public string value { get; set; }
        }

        public class StateProv
        {
            public string value { get; set; }
            public string stateCode { get; set; }
        }

        public class CountryName
        {
            public string value { get; set; }
            public string code { get; set; }
        }

        public class Address
        {
            public CompanyName companyName { get; set; }
            public bool defaultInd { get; set; }
            public List<object> bldgRoom { get; set; }
            public List<string> addressLine { get; set; }
            public string cityName { get; set; }
            public string postalCode { get; set; }
            public StateProv stateProv { get; set; }
            public CountryName countryName { get; set; }
            public string type { get; set; }
            public bool formattedInd { get; set; }
        }

        public class CustLoyalty
        {
            public string membershipID { get; set; }
            public List<object> vendorCode { get; set; }
            public string loyalLevel { get; set; }
            public long signupDate { get; set; }
        }

        public class Telephone
        {
            public string phoneLocationType { get; set; }
            public string phoneNumber { get; set; }
        }

        public class Customer
        {
            public PersonName personName { get; set; }
            public List<Telephone> telephone { get; set; }
            public List<object> email { get; set; }
            public List<Address> address { get; set; }
            public List<object> url { get; set; }
            public List<object> citizenCountryName { get; set; }
            public List<object> physChallName { get; set; }
            public List<object> petInfo { get; set; }
            public List<object> paymentForm { get; set; }
            public List<object> relatedTraveler { get; set; }
            public List<object> contactPerson { get; set; }
            public List<object> document { get; set; }
            public List<CustLoyalty> custLoyalty { get; set; }
            public List<object> employeeInfo { get; set; }
            public List<string> tpaExtensions { get; set; }
        }

        public class PrefCollection
        {
            public List<object> commonPref { get; set; }
            public List<object> vehicleRentalPref { get; set; }
            public List<object> airlinePref { get; set; }
            public List<object> hotelPref { get; set; }
            public List<object> otherSrvcPref { get; set; }
        }

        public class PrefCollections
        {
            public List<PrefCollection> prefCollection { get; set; }
        }

        public class Profile
        {
            public Accesses accesses { get; set; }
            public Customer customer { get; set; }
            public List<object> userID { get; set; }
            public PrefCollections prefCollections { get; set; }
            public string shareAllSynchInd { get; set; }
            public string shareAllMarketInd { get; set; }
        }

        public class ProfileInfo
        {
            public Profile profile { get; set; }
        }

        public class Profiles
        {
            public List<ProfileInfo> profileInfo { get; set; }
        }

        public class AccountInfoResponseRootObject
        {
            public bool success { get; set; }
            public Profiles profiles { get; set; }
            public string target { get; set; }
            public double version { get; set; }
            public string transactionIdentifier { get; set; }
        }
    }

    public class CYRABEXRedeem_PurchaseItemRQ : OTA_ReadRQ
    {
        public string pin { get; set; }
    }

    public class Text
    {
        public string value { get; set; }
    }

    public class Comment
    {
        public List<Text> text { get; set; }
    }

    public class Comments
    {
        public List<Comment> comment { get; set; }
    }

    public class RecipientInfo
    {
        public List<object> reservationID { get; set; }
        public Comments comments { get; set; }
        public List<object> telephone { get; set; }
        public List<object> address { get; set; }
        public List<object> email { get; set; }
        public List<object> url { get; set; }
        public List<object> companyName { get; set; }
        public List<object> employeeInfo { get; set; }
    }

    public class RecipientInfos
    {
        public List<RecipientInfo> recipientInfo { get; set; }
    }

    public class LoyaltyRedemption
    {
        public List<object> loyaltyCertificate { get; set; }
        public int redemptionQuantity { get; set; }
        public List<object> promotionVendorCode { get; set; }
        public string certificateNumber { get; set; }
    }

    public class PaymentInformation
    {
        public LoyaltyRedemption loyaltyRedemption { get; set; }
    }

    public class PurchaseItemInfo
    {
        public RecipientInfos recipientInfos { get; set; }
        public PaymentInformation paymentInformation { get; set; }
    }

    public class RdeemptionRootObject
    {
        public Success success { get; set; }
        public Errors errors { get; set; }
        public PurchaseItemInfo purchaseItemInfo { get; set; }
    }
}
