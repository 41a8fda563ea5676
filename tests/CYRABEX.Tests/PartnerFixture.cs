using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using Maritz.MMS.Entities.Billing;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance.Interfaces;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Entities;
using PartnerApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYRABEX.Tests
{
    /// <summary>
    /// Starts the partner stand-in on the loopback prefix that the tests' App.config points at.
    /// </summary>
    public sealed class PartnerFixture : IDisposable
    {
        /// <summary>
        /// PartnerApiServer reads and parses members.json from the test output folder in its
        /// constructor. A missing or malformed file therefore fails the fixture before any test in
        /// the collection runs.
        /// </summary>
        private readonly PartnerApiServer server = new PartnerApiServer("http://127.0.0.1:18765/members/",
            ConfigurationManager.AppSettings["AuthToken"], Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "members.json"));

        public PartnerFixture()
        {
            // Start returns once the listener is up, and a background thread then serves requests
            // for the whole collection.
            server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// Test classes marked with the "Partner" collection share one PartnerFixture. The class has no
    /// body because xUnit only reads its attribute and interface.
    /// </summary>
    [CollectionDefinition("Partner")]
    public class PartnerCollection : ICollectionFixture<PartnerFixture>
    {
    }

    /// <summary>
    /// Calls the provider as the platform does and builds its inputs.
    /// </summary>
    public static class Platform
    {
        public static IPointsBankImpl Service()
        {
            // A new service is created on each call and returned as the interface, so tests call
            // operations as the platform does; this helper never disposes it.
            return new CYRABEXPointBankService();
        }

        /// <summary>
        /// Each call gets fresh attributes: Surname only when one is given, fixed AwardID,
        /// AwardType and CatalogID values, and a new event in Start mode. methodData is stored as
        /// passed.
        /// </summary>
        public static ImplementationDataObject Data(object methodData, string surname = null)
        {
            ImplementationDataObject data = new ImplementationDataObject();
            data.MethodData = methodData;
            data.appData = new ApplicationData();
            if (surname != null)
            {
                data.appData.Attributes["Surname"] = surname;
            }
            data.appData.Attributes["AwardID"] = "AW-1";
            data.appData.Attributes["AwardType"] = "MERCH";
            data.appData.Attributes["CatalogID"] = "CAT-1";
            data.iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid(), ClientName = "Tests", StartDateTime = DateTime.Now, Mode = Mode.Start };
            return data;
        }

        public static ParticipantIdentity Identity(string accountIdentifier, string accountPassword = null)
        {
            return new ParticipantIdentity { accountIdentifier = accountIdentifier, accountPassword = accountPassword };
        }

        public static RedeemPointsSearchOptions Redemption(string accountIdentifier, string accountPassword, string pointAmount, params Item[] items)
        {
            // Builds a redemption for order ORD-1 with the single redeem parameter ConversionRate
            // = 0.005.
            RedeemPointsSearchOptions options = new RedeemPointsSearchOptions();
            options.participantIdentity = Identity(accountIdentifier, accountPassword);
            options.redemptionDetails = new RedemptionDetails();
            options.redemptionDetails.orderInformation = new OrderInformation { currentOrderId = "ORD-1" };
            options.redemptionDetails.redemptionInformation = new RedemptionInformation { pointAmount = pointAmount, redeemParms = new Collection<AccountParm>() };
            options.redemptionDetails.redemptionInformation.redeemParms.Add(new AccountParm { parmName = "ConversionRate", parmValue = "0.005" });
            // The Collection wraps the items array rather than copying it, so calling with no
            // items gives an empty collection, not null.
            options.redemptionDetails.items = new Collection<Item>(items);
            return options;
        }

        /// <param name="components">billable components as "NAME=value"</param>
        public static Item Item(string orderItemLineNumber, string quantity, string description, params string[] components)
        {
            Item item = new Item();
            item.itemInformation = new ItemInformation { orderItemLineNumber = orderItemLineNumber, quantity = quantity };
            item.catalogInformation = new CatalogInformation { catalogItemDescription = description };
            item.pricingInformation = new PricingInformation { billableComponents = new Collection<BillableComponent>() };
            foreach (string component in components)
            {
                // Each component is split at every '=', and only the first two parts are used. For
                // example, "FEE=5" gives name FEE and value 5, "A=b=c" drops "c", and a string
                // with no '=' throws IndexOutOfRangeException at parts[1].
                string[] parts = component.Split('=');
                item.pricingInformation.billableComponents.Add(new BillableComponent { componentName = parts[0], componentValue = parts[1] });
            }
            return item;
        }

        /// <summary>
        /// What the platform's event service wrote to standard error during the action.
        /// </summary>
        public static string Log(Action action)
        {
            StringWriter log = new StringWriter();
            TextWriter original = Console.Error;
            // SetError swaps the process-wide writer, so anything written to standard error from
            // other threads during the action is captured too. The finally puts the previous
            // writer back even when the action throws, and that exception then propagates without
            // the log being returned.
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(original);
            }
            return log.ToString();
        }
    }

    /// <summary>
    /// A partner for one member: it listens below the configured URI at that member's own path,
    /// which takes the member's requests away from the stand-in. It answers every request with one
    /// body after an optional delay, or drops the connection unanswered when the body is null, and
    /// keeps the last request body it received.
    /// </summary>
    public sealed class FakePartner : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string ReceivedBody { get; private set; }

        public FakePartner(string uriSetting, string membershipID, string answer, int delayMilliseconds = 0)
        {
            listener.Prefixes.Add(ConfigurationManager.AppSettings[uriSetting] + membershipID + "/");
            // The listener starts in the constructor, so a prefix that is already taken or not
            // permitted throws here, before the thread is created.
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    // The loop only ends when GetContext throws after Dispose closes the listener.
                    // The empty catch then ends the thread quietly, and it does the same for any
                    // other failure.
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // The body is read before the delay, so ReceivedBody is already set even
                        // when the caller gives up waiting. Each new request overwrites it.
                        ReceivedBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                        Thread.Sleep(delayMilliseconds);
                        if (answer == null)
                        {
                            // Abort resets the connection without any response, so the caller sees
                            // a transport failure rather than an HTTP status.
                            context.Response.Abort();
                            continue;
                        }
                        byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
                        // No status code or content type is set, so the response goes out as 200
                        // carrying only these bytes.
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
