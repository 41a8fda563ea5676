/*
 * Tests drive each points-bank operation through the IPointsBankImpl returned by Service() and
 * check the status and data it maps from the partner's replies. PointBankOperationTests covers the
 * successful paths for fixed members and checks that the unsupported operations answer
 * NOT_IMPLEMENTED. PointBankRuleTests covers input validation, the mapping of partner error codes,
 * transport failures, how a redemption request is built, and masking in the log. Both classes join
 * the xUnit "Partner" collection, so they never run in parallel. That matters because redemptions
 * change balances and each FakePartner overrides one reply until it is disposed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance.Interfaces;
using Maritz.MMS.Entities.PointsBank;
using Xunit;
using static CYRABEX.Tests.Platform;

namespace CYRABEX.Tests
{
    /// <summary>
    /// One test an operation, through IPointsBankImpl against the partner stand-in.
    /// </summary>
    [Collection("Partner")]
    public class PointBankOperationTests
    {
        [Fact]
        public void PointBalance_ReturnsTheMembersBalance()
        {
            // Identity with no second argument is enough here because a point balance needs no
            // password.
            ParticipantIdentity identity = Identity("1001");
            PointBalanceSearchResult result = Service().PointBalance(Data(identity, "Smith"));

            Assert.Equal("SUCCESS", result.status.StatusMessage);
            Assert.Equal("25000", result.participant.pointBalance.pointBalance);
            // Same, not Equal: the result must carry the very identity object from the request,
            // not a copy rebuilt from the reply.
            Assert.Same(identity, result.participant.participantIdentity);
        }

        [Fact]
        public void AccountInfo_MapsIdentityBalanceNameAddressAndPhone()
        {
            AccountInfoSearchResult result = Service().AccountInfo(Data(Identity("1001", "4321"), "Smith"));

            Assert.Equal("SUCCESS", result.status.StatusMessage);
            Assert.Equal("1001", result.participant.participantIdentity.accountIdentifier);
            Assert.Equal("25000", result.participant.pointBalance.pointBalance);
            ParticipantDemographics contact = result.participant.contactInformation.contactInformation;
            // Member 1001 has all three name parts and a three-line address, so each mapped field
            // can be checked against a non-empty value.
            Assert.Equal(new[] { "Alice", "Marie", "Smith" }, new[] { contact.contactName.firstName, contact.contactName.middleName, contact.contactName.lastName });
            Address address = Assert.Single(contact.addresses);
            Assert.Equal(new[] { "12 High Street", "Flat 3", "North Wing", "Springfield", "62701", "IL", "US", "Residential" },
                new[] { address.addressLine1, address.addressLine2, address.addressLine3, address.city, address.postalCode, address.stateProvince, address.countryCode, address.addressType });
            ContactNumber phone = Assert.Single(contact.contactNumbers);
            Assert.Equal("555-0101", phone.phoneNumber);
            Assert.Equal(PhoneType.Mobile, phone.phoneType);
        }

        [Fact]
        public void Demographics_MapsEmailNameAddressPhoneAndBalance()
        {
            DemographicsSearchResult result = Service().Demographics(Data(Identity("1002", "8765"), "Jones"));

            Assert.Equal("SUCCESS", result.status.StatusMessage);
            Assert.Equal("1200", result.participant.pointBalance.pointBalance);
            ParticipantDemographics contact = result.participant.contactInformation.contactInformation;
            Assert.Equal("bruno.jones@example.com", contact.emailAddress);
            Assert.Equal("Bruno", contact.contactName.firstName);
            // Member 1002 has no middle name and no second address line, so these must map to null
            // rather than to an empty string.
            Assert.Null(contact.contactName.middleName);
            Assert.Equal("Jones", contact.contactName.lastName);
            Address address = Assert.Single(contact.addresses);
            Assert.Equal(new[] { "400 Commerce Way", null, "Portland", "97201", "OR", "US", "Business" },
                new[] { address.addressLine1, address.addressLine2, address.city, address.postalCode, address.stateProvince, address.countryCode, address.addressType });
            ContactNumber phone = Assert.Single(contact.contactNumbers);
            Assert.Equal("555-0202", phone.phoneNumber);
            Assert.Equal(PhoneType.Home, phone.phoneType);
        }

        [Fact]
        public void RedeemPoints_ReturnsTheCertificateAndTheBalanceDrops()
        {
            // The balance is read first rather than assumed, because other runs against the same
            // partner may already have spent points from member 1003.
            int before = int.Parse(Service().PointBalance(Data(Identity("1003"))).participant.pointBalance.pointBalance);

            RedeemPointsSearchResult result = Service().RedeemPoints(Data(Redemption("1003", "2468", "1500",
                Item("1", "1", "Travel mug", "P_DELSELL=1500"))));

            Assert.Equal("SUCCESS", result.status.StatusMessage);
            Assert.False(string.IsNullOrEmpty(result.transactionInformation.transactionReferenceCode));
            // The drop must equal the point amount sent, so 1500 is taken off the balance read
            // before the redemption.
            Assert.Equal((before - 1500).ToString(), Service().PointBalance(Data(Identity("1003"))).participant.pointBalance.pointBalance);
        }

        [Fact]
        public void UnsupportedOperations_AnswerNotImplemented()
        {
            IPointsBankImpl service = Service();
            // Each operation gets empty options and must still answer NOT_IMPLEMENTED.
            SearchResultBase[] results =
            {
                service.CancelPoints(Data(new CancelPointsSearchOptions())),
                service.IssuePoints(Data(new IssuePointsSearchOptions())),
                service.ReturnPoints(Data(new ReturnPointsSearchOptions())),
                service.ReversePoints(Data(new ReversePointsSearchOptions())),
                service.TransactionHistory(Data(new TransactionSearchOptions())),
                service.HoldPoints(Data(new HoldPointsSearchOptions())),
                service.ServiceStatusCheck(Data(new ServiceStatusCheckSearchOptions())),
            };

            Assert.All(results, result => Assert.Equal("NOT_IMPLEMENTED", result.status.StatusMessage));
        }
    }

    /// <summary>
    /// The rules and error paths that the operations rest on.
    /// </summary>
    [Collection("Partner")]
    public class PointBankRuleTests
    {
        [Fact]
        public void Validation_BlankIdentifierOrRequiredPasswordAnswersParticipantError()
        {
            // The provider's own answer, not the partner's, which would carry its shortText instead.
            void AssertRejected(ServiceStatus status)
            {
                Assert.Equal("PARTICIPANT_ERROR", status.StatusMessage);
                // ErrorFields.PARTICIPANT_ERROR holds text separated by '|'. Its second part is
                // the single detail line that is expected.
                Assert.Equal(new[] { ErrorFields.PARTICIPANT_ERROR.Split('|')[1] }, status.DetailedMessage);
            }

            // The four calls cover four rejections: a blank identifier, an empty password, a null
            // password, and a blank pin on a redemption.
            AssertRejected(Service().PointBalance(Data(Identity(" ", "4321"))).status);
            AssertRejected(Service().AccountInfo(Data(Identity("1001", ""))).status);
            AssertRejected(Service().Demographics(Data(Identity("1001", null))).status);
            AssertRejected(Service().RedeemPoints(Data(Redemption("1001", " ", "100", Item("1", "1", "Mug", "P_DELSELL=100")))).status);
        }

        [Fact]
        public void PartnerErrorCodes_MapToStatusesWithTheShortText()
        {
            // Membership ID 9999 is unknown to the partner. Its shortText becomes the detail,
            // unlike the provider's own validation answer above.
            PointBalanceSearchResult unknownMember = Service().PointBalance(Data(Identity("9999")));
            Assert.Equal("PARTICIPANT_ERROR", unknownMember.status.StatusMessage);
            Assert.Equal(new[] { "No member holds membership ID 9999" }, unknownMember.status.DetailedMessage);

            // 999999 points is more than member 1002 holds, so the partner's refusal maps to
            // PAYMENT_POINTS_ERROR.
            RedeemPointsSearchResult overBalance = Service().RedeemPoints(Data(Redemption("1002", "8765", "999999", Item("1", "1", "Mug", "P_DELSELL=999999"))));
            Assert.Equal("PAYMENT_POINTS_ERROR", overBalance.status.StatusMessage);

            // The override answers only the full-profile request for 7001. Code Z99 is not in the
            // error map, so the status falls back to UNKNOWN_ERROR while still keeping the
            // shortText.
            using (new FakePartner("FullMemberProfileUri", "7001", "{\"errors\":{\"error\":[{\"code\":\"Z99\",\"shortText\":\"Unlisted failure\"}]}}"))
            {
                AccountInfoSearchResult unlisted = Service().AccountInfo(Data(Identity("7001", "4321")));
                Assert.Equal("UNKNOWN_ERROR", unlisted.status.StatusMessage);
                Assert.Equal(new[] { "Unlisted failure" }, unlisted.status.DetailedMessage);
            }
        }

        [Fact]
        public void Transport_NoAnswerTimeoutAndMissingMembershipExtension()
        {
            // A null body means no answer at all, which maps to SUBSYTEM_EXCEPTION, spelled as the
            // status stands.
            using (new FakePartner("BasicMemberProfileUri", "7001", null))
            {
                Assert.Equal("SUBSYTEM_EXCEPTION", Service().PointBalance(Data(Identity("7001"))).status.StatusMessage);
            }
            // The fourth argument, 5000, holds the reply back long enough that the call ends in
            // TIMEOUT.
            using (new FakePartner("BasicMemberProfileUri", "7002", "{}", 5000))
            {
                Assert.Equal("TIMEOUT", Service().PointBalance(Data(Identity("7002"))).status.StatusMessage);
            }
            // The profile parses, but its only tpaExtensions entry is not the membership element,
            // so the provider reports a processing failure.
            using (new FakePartner("BasicMemberProfileUri", "7003", "{\"profiles\":{\"profileInfo\":[{\"profile\":{\"customer\":{\"tpaExtensions\":[\"<Other/>\"]}}}]}}"))
            {
                PointBalanceSearchResult result = Service().PointBalance(Data(Identity("7003")));
                Assert.Equal("PROCESS_FAILURE", result.status.StatusMessage);
                Assert.Equal(new[] { "CYRABEX processing failed with error 200: ProcessingError" }, result.status.DetailedMessage);
            }
        }

        [Fact]
        public void RedemptionRequest_GroupsOrderLinesAndComputesCosts()
        {
            // The string is 65 characters long, longer than both description limits, so the
            // truncation is exercised.
            string longDescription = "Stainless steel twelve cup programmable coffee maker with grinder";
            Dictionary<string, object> request;
            // The canned reply carries only a certificate number. The test is mainly after
            // partner.ReceivedBody, the request the provider sent.
            using (FakePartner partner = new FakePartner("RedeemPointsUri", "7001", "{\"purchaseItemInfo\":{\"paymentInformation\":{\"loyaltyRedemption\":{\"certificateNumber\":\"C-1\"}}}}"))
            {
                // Items are grouped into order lines by their first argument: the two items marked
                // "1" form the first line, and the two marked "2" form the second.
                Assert.Equal("C-1", Service().RedeemPoints(Data(Redemption("7001", "4321", "1250",
                    Item("1", "1", "Gift wrap", "C_ITEMSELL=3"),
                    Item("1", "2", longDescription, "P_DELSELL=1000", "C_ITEMSELL=2", "C_SALESTAX=0.5", "C_SHIPPING=1", "C_RDMPTFEE=0.25"),
                    Item("2", "2", "Mug", "C_ITEMSELL=4"),
                    Item("2", "5", "Second mug", "C_ITEMSELL=9")))).transactionInformation.transactionReferenceCode);
                // JavaScriptSerializer turns JSON objects into Dictionary<string, object> and
                // arrays into ArrayList, which is why the casts below are needed.
                request = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(partner.ReceivedBody);
            }

            Assert.Equal("4321", request["pin"]);
            // The point amount was sent as the string "1250" and must arrive as a JSON number.
            Assert.Equal(1250, request["redeemedPointsTotal"]);
            Assert.Equal("ORD-1", request["orderDescription"]);
            // Two lines are expected from four items, because items sharing a line number collapse
            // into one line.
            List<Dictionary<string, object>> lines = ((ArrayList)request["lineItems"]).Cast<Dictionary<string, object>>().ToList();
            Assert.Equal(2, lines.Count);
            // Line 1 holds an item with P_DELSELL, so only that item stands for it, cut to 58 and 29 characters.
            Assert.Equal(longDescription.Substring(0, 58), lines[0]["awardLongDescription"]);
            Assert.Equal(longDescription.Substring(0, 29), lines[0]["awardShortDescription"]);
            // The quantity is 2, taken from the P_DELSELL item's second argument; the gift wrap's
            // quantity of "1" is not used.
            Assert.Equal(2, lines[0]["quantity"]);
            // Convert.ToDecimal accepts either the int or the decimal that the serializer may
            // produce for a number.
            Assert.Equal(1000m, System.Convert.ToDecimal(lines[0]["awardPointsCost"]));
            // The company cost is built from the C_ attributes of both items on the line, not from
            // the standing item alone.
            Assert.Equal(17.5m, System.Convert.ToDecimal(lines[0]["companyCost"]));
            Assert.Equal("AW-1", lines[0]["awardID"]);
            // Line 2 holds none, so its first item stands for it.
            Assert.Equal("Mug", lines[1]["awardLongDescription"]);
            Assert.Equal(8m, System.Convert.ToDecimal(lines[1]["companyCost"]));
        }

        [Fact]
        public void Redemption_NonNumericPointAmountOrQuantityAnswersDataValidationError()
        {
            // The first call sends a point amount of "many" and the second a quantity of "one".
            // Neither parses as a number, so both are refused as data errors before anything is
            // sent.
            Assert.Equal("DATA_VALIDATION_ERROR", Service().RedeemPoints(Data(Redemption("1001", "4321", "many", Item("1", "1", "Mug", "P_DELSELL=100")))).status.StatusMessage);
            Assert.Equal("DATA_VALIDATION_ERROR", Service().RedeemPoints(Data(Redemption("1001", "4321", "100", Item("1", "one", "Mug", "P_DELSELL=100")))).status.StatusMessage);
        }

        [Fact]
        public void Logging_MasksThePinInTheLoggedRequest()
        {
            string log = Log(() => Service().AccountInfo(Data(Identity("1001", "4321"), "Smith")));

            // Single requires exactly one log line for the sent AccountInfoRequest, so the pin
            // check cannot pass against some other line.
            string sent = log.Split('\n').Single(line => line.Contains("[Sending AccountInfoRequest to CYRABEX]"));
            Assert.Contains("<pin>****</pin>", sent);
            // Besides the **** mask, the raw pin 4321 must not appear anywhere on that line.
            Assert.DoesNotContain("4321", sent);
        }
    }
}
