// A short example that plays the loyalty platform's part: it loads the provider, opens an event for
// the call and calls one points-bank operation, then prints the result that comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance.Interfaces;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Entities;

namespace CYRABEX.Example
{
    public static class Program
    {
        /// <summary>
        /// The type of the MethodData that the platform hands to each operation.
        /// </summary>
        private static readonly Dictionary<string, Type> methodDataTypes = new Dictionary<string, Type>
        {
            { "PointBalance", typeof(ParticipantIdentity) },
            { "AccountInfo", typeof(ParticipantIdentity) },
            { "Demographics", typeof(ParticipantIdentity) },
            { "RedeemPoints", typeof(RedeemPointsSearchOptions) },
            { "CancelPoints", typeof(CancelPointsSearchOptions) },
            { "IssuePoints", typeof(IssuePointsSearchOptions) },
            { "ReturnPoints", typeof(ReturnPointsSearchOptions) },
            { "ReversePoints", typeof(ReversePointsSearchOptions) },
            { "TransactionHistory", typeof(TransactionSearchOptions) },
            { "HoldPoints", typeof(HoldPointsSearchOptions) },
            { "ServiceStatusCheck", typeof(ServiceStatusCheckSearchOptions) },
        };

        /// <summary>
        /// Returns 2 with usage on standard error when the operation is missing or not a key of
        /// methodDataTypes, and 0 after printing the result. Exceptions from reading the file,
        /// deserializing or the call are not caught, so they end the run.
        /// </summary>
        public static int Main(string[] args)
        {
            // This check also guards the reflection lookup below: every key of methodDataTypes is
            // also a method name of IPointsBankImpl, so GetMethod cannot come back null for an
            // accepted operation.
            if (args.Length < 1 || !methodDataTypes.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: Example.exe <Operation> [request.json]");
                Console.Error.WriteLine("Operation: " + string.Join(", ", methodDataTypes.Keys));
                return 2;
            }
            string operation = args[0];

            // request.json: { "MethodData": { ... }, "Attributes": { "Surname": "...", ... } }
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Without a file the request is empty, so MethodData stays null and no attributes are
            // set. The operation then gets only the event and an empty ApplicationData.
            Dictionary<string, object> request = args.Length > 1
                ? serializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(args[1]))
                : new Dictionary<string, object>();

            ImplementationDataObject data = new ImplementationDataObject();
            data.appData = new ApplicationData();
            object value;
            if (request.TryGetValue("MethodData", out value))
            {
                // DataContractJsonSerializer reads the platform's Collection<T> members, which
                // JavaScriptSerializer under Mono does not.
                using (MemoryStream methodData = new MemoryStream(Encoding.UTF8.GetBytes(serializer.Serialize(value))))
                {
                    // The JSON text is read as the type that methodDataTypes gives for the
                    // operation. For example, RedeemPoints reads it as RedeemPointsSearchOptions,
                    // so the file's MethodData is matched against that type's members.
                    data.MethodData = new DataContractJsonSerializer(methodDataTypes[operation]).ReadObject(methodData);
                }
            }
            if (request.TryGetValue("Attributes", out value))
            {
                // The cast needs Attributes to be a JSON object; an array or a string there throws
                // InvalidCastException. Each value is turned into a string, so 5 is stored as "5"
                // and a JSON null becomes an empty string.
                foreach (KeyValuePair<string, object> attribute in (Dictionary<string, object>)value)
                {
                    data.appData.Attributes[attribute.Key] = Convert.ToString(attribute.Value);
                }
            }

            // Each run gets a new EventID and TransactionID in Start mode, while EndDateTime keeps
            // its default value.
            MMSEvent callEvent = new MMSEvent();
            callEvent.EventID = Guid.NewGuid();
            callEvent.TransactionID = Guid.NewGuid();
            callEvent.ClientName = "Example";
            callEvent.StartDateTime = DateTime.Now;
            callEvent.Mode = Mode.Start;
            data.iEvent = callEvent;

            using (CYRABEXPointBankService service = new CYRABEXPointBankService())
            {
                IPointsBankImpl pointsBank = service;
                // The method is looked up on the interface rather than the class, so it is found
                // even when the class implements it explicitly. The only argument is the data
                // built above, and a failure inside the operation surfaces as
                // TargetInvocationException.
                object result = typeof(IPointsBankImpl).GetMethod(operation).Invoke(pointsBank, new object[] { data });
                // XmlSerializer is built for the runtime type of the result, so all of that type's
                // members are written. A null result would throw at GetType.
                new XmlSerializer(result.GetType()).Serialize(Console.Out, result);
                Console.WriteLine();
            }
            return 0;
        }
    }
}
