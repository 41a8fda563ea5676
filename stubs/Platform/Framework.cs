// STAND-IN: a plain replacement for the loyalty platform's framework (events, log entries and the
// call data handed to a plug-in). The platform itself is a host program that is not rebuilt here;
// this holds only the members that the plug-in calls, so that it builds and runs.
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using MarsFramework.Entities;
using MarsFramework.Interfaces;

namespace MarsFramework
{
    public enum Mode
    {
        Start,
        Normal,
        Panic
    }

    public enum Severity
    {
        Info,
        Error
    }
}

namespace MarsFramework.Interfaces
{
    /// <summary>
    /// Marks a class that the platform loads as an implementation of one of its services.
    /// </summary>
    public interface IImpl
    {
    }

    public interface IEvent
    {
        Guid TransactionID { get; set; }
        string ClientName { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        Mode Mode { get; set; }
    }
}

namespace MarsFramework.Entities
{
    public class MMSEvent : IEvent
    {
        public MMSEvent ParentEvent { get; set; }
        public Guid EventID { get; set; }
        public Guid TransactionID { get; set; }
        public int ServiceID { get; set; }
        public string ClientName { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public Mode Mode { get; set; }
    }

    /// <summary>
    /// The attributes that the platform holds for the calling application, by attribute code.
    /// </summary>
    public class ApplicationData
    {
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        public string GetAttributeValueByCd(string code)
        {
            string value;
            return Attributes.TryGetValue(code, out value) ? value : null;
        }
    }

    /// <summary>
    /// What the platform hands to each operation: its input, the application's data and the
    /// caller's event.
    /// </summary>
    public class ImplementationDataObject
    {
        public object MethodData { get; set; }
        public ApplicationData appData { get; set; }
        public IEvent iEvent { get; set; }
    }
}

namespace MarsFramework.Helpers
{
    /// <summary>
    /// Writes each event and each log entry as one line to standard error.
    /// </summary>
    public static class EventServiceHelper
    {
        private static readonly Dictionary<string, int> serviceIds = new Dictionary<string, int>();

        /// <summary>
        /// Gives each service code an id of its own, in the order the codes are first asked for.
        /// </summary>
        public static int GetServiceIdFromServiceCode(string serviceCode)
        {
            lock (serviceIds)
            {
                int id;
                if (!serviceIds.TryGetValue(serviceCode, out id))
                {
                    id = serviceIds.Count + 1;
                    serviceIds.Add(serviceCode, id);
                }
                return id;
            }
        }

        public static void CreateEvent(MMSEvent currentEvent)
        {
            Console.Error.WriteLine("EVENT {0} id={1} parent={2} transaction={3} service={4} client={5} start={6:o} end={7:o}",
                currentEvent.Mode, currentEvent.EventID, currentEvent.ParentEvent == null ? "-" : currentEvent.ParentEvent.EventID.ToString(),
                currentEvent.TransactionID, currentEvent.ServiceID, currentEvent.ClientName, currentEvent.StartDateTime, currentEvent.EndDateTime);
        }

        public static void MakeLogEntry(string title, IEvent currentEvent, Exception exception, string appDomainName, Severity severity)
        {
            WriteEntry(title, currentEvent, appDomainName, exception.GetType().FullName + ": " + exception.Message, severity);
        }

        public static void MakeLogEntry(string title, IEvent currentEvent, string appDomainName, object message, Severity severity)
        {
            WriteEntry(title, currentEvent, appDomainName, message as string ?? new JavaScriptSerializer().Serialize(message), severity);
        }

        private static void WriteEntry(string title, IEvent currentEvent, string appDomainName, string message, Severity severity)
        {
            MMSEvent mmsEvent = currentEvent as MMSEvent;
            Console.Error.WriteLine("LOG {0} [{1}] event={2} domain={3}: {4}", severity, title,
                mmsEvent == null ? "-" : mmsEvent.EventID.ToString(), appDomainName, (message ?? string.Empty).Replace("\r", "").Replace("\n", " "));
        }
    }
}
