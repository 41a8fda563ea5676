using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

using MarsFramework.Entities;
using MarsFramework;
using MarsFramework.Helpers;
using MarsFramework.Interfaces;
using Maritz.MMS.Entities.Performance.Interfaces;
using Maritz.MMS.Entities.PointsBank;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.Billing;
using Maritz.MMS.Entities.Participant;

namespace CYRABEX
{
    /// <summary>
    /// Exposed through MarshalByRefObject so the host can call it across AppDomain boundaries.
    /// marsEvent, providerEvent and the serializer are per-instance fields that each call
    /// overwrites, so an instance should serve one call at a time. Two concurrent calls would log
    /// under each other's events.
    /// </summary>
    [Serializable]
    public class CYRABEXPointBankService : MarshalByRefObject, IPointsBankImpl, IImpl, IDisposable
    {
        #region CONSTANTS
        /// <summary>
        /// Address type names that ProcessAccountInfoResponse and ProcessDemographicsResponse give
        /// to the partner's numeric type codes "1", "2" and "3". Any other code leaves addressType
        /// unset.
        /// </summary>
        const string conResidential = "Residential";
        const string conBusiness = "Business";
        const string conOther = "Other";
        #endregion

        #region Global Variables

        /// <summary>
        /// The caller's event for the current call. Every inner handler assigns it on entry, and
        /// all log entries and provider child events hang off it.
        /// </summary>
        private IEvent marsEvent;

        /// <summary>
        /// The child event for the current outbound HTTP call. InitializeProviderEvent creates it
        /// and UpdateProviderEvent closes it, so the close must always follow a create within the
        /// same call.
        /// </summary>
        private IEvent providerEvent;

        private bool disposed;

        private JavaScriptSerializer serializer = new JavaScriptSerializer();

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for CYRABEXPointBankService
        /// </summary>
        public CYRABEXPointBankService()
        {
            //Set the securityProtocol explicity to Tls11 and Tls12 
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
        #endregion

        #region IPointsBankImpl Implementations

        /// <summary>
        ///Service call for validating the point balance. 
        ///This is the first method called by the program during a normal authentication pattern 
        ///and is used as a high-level existence/password check on the account. 
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>PointBalanceSearchResult</returns>
        public PointBalanceSearchResult PointBalance(ImplementationDataObject data)
        {
            // Each public wrapper has the same shape. It delegates to the typed overload and turns
            // any exception into a PROCESS_FAILURE status, so the platform receives a result
            // object instead of an exception. If the inner call threw, the assignment never
            // completed, so the catch always builds a fresh result.
            PointBalanceSearchResult pointBalanceResponse = null;

            try
            {
                // Call the real implementation
                pointBalanceResponse = PointBalance(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (pointBalanceResponse == null)
                {
                    pointBalanceResponse = new PointBalanceSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                // The ErrorCode value is the numeric prefix of the PROCESS_FAILURE entry, so the
                // detailed message shows the same code that the status carries.
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                pointBalanceResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return pointBalanceResponse;
            }

            // Return the filled in response.
            return pointBalanceResponse;
        }

        /// <summary>
        /// Service call for validating the membership account's info. 
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>AccountInfoSearchResult</returns>
        public AccountInfoSearchResult AccountInfo(ImplementationDataObject data)
        {
            AccountInfoSearchResult accountInfoResponse = null;

            try
            {
                // Call the real implementation
                accountInfoResponse = AccountInfo(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);            
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (accountInfoResponse == null)
                {
                    accountInfoResponse = new AccountInfoSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                accountInfoResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return accountInfoResponse;
            }

            // Return the filled in response.
            return accountInfoResponse;
        }

        /// <summary>
        /// Service call for cancel positive and negative transactions before they are 
        /// loaded into a participant's account. Once the transaction has been loaded 
        /// into the participant's account, it can not be canceled, only reversed.
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>CancelPointsSearchResult</returns>
        public CancelPointsSearchResult CancelPoints(ImplementationDataObject data)
        {
            CancelPointsSearchResult cancelPointsResponse = null;

            try
            {
                // Call the real implementation
                cancelPointsResponse = CancelPoints(data.MethodData as CancelPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (cancelPointsResponse == null)
                {
                    cancelPointsResponse = new CancelPointsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                cancelPointsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return cancelPointsResponse;
            }

            // Return the filled in response.
            return cancelPointsResponse;
        }

        /// <summary>
        /// Service call to get the demographic information for the account. 
        ///This is usually used when transferring accounts.
        /// </summary>
        ///<param name="data">Implementation Data Object</param>
        ///<returns>DemographicsSearchResult</returns>	
        public DemographicsSearchResult Demographics(ImplementationDataObject data)
        {
            DemographicsSearchResult demographicsResponse = null;

            try
            {
                // Call the real implementation
                demographicsResponse = Demographics(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (demographicsResponse == null)
                {
                    demographicsResponse = new DemographicsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                demographicsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return demographicsResponse;
            }

            // Return the filled in response.
            return demographicsResponse;
        }

        /// <summary>
        /// Service call used to issue points to the participant's account
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>IssuePointsSearchResult</returns>
        public IssuePointsSearchResult IssuePoints(ImplementationDataObject data)
        {
            IssuePointsSearchResult issuePointsResponse = null;

            try
            {
                // Call the real implementation
                issuePointsResponse = IssuePoints(data.MethodData as IssuePointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (issuePointsResponse == null)
                {
                    issuePointsResponse = new IssuePointsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                issuePointsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return issuePointsResponse;
            }

            // Return the filled in response.
            return issuePointsResponse;
        }

        /// <summary>
        /// Service call to redeem points from the participant's account.
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>RedeemPointsSearchResult</returns>
        public RedeemPointsSearchResult RedeemPoints(ImplementationDataObject data)
        {
            RedeemPointsSearchResult redeemPointsResponse = null;

            try
            {
                // Call the real implementation
                redeemPointsResponse = RedeemPoints(data.MethodData as RedeemPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (redeemPointsResponse == null)
                {
                    redeemPointsResponse = new RedeemPointsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                redeemPointsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return redeemPointsResponse;
            }

            // Return the filled in response.
            return redeemPointsResponse;
        }

        /// <summary>
        /// Service call used to return the participants points back into the participants account due to an error with the digital redemption.
        /// This will only return points that were redeemed for a certificate.
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>ReturnPointsSearchResult</returns>.
        public ReturnPointsSearchResult ReturnPoints(ImplementationDataObject data)
        {
            ReturnPointsSearchResult returnPointsResponse = null;
            try
            {
                // Call the real implementation
                returnPointsResponse = ReturnPoints(data.MethodData as ReturnPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (returnPointsResponse == null)
                {
                    returnPointsResponse = new ReturnPointsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                returnPointsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return returnPointsResponse;
            }

            // Return the filled in response.
            return returnPointsResponse;
        }

        /// <summary>
        /// Service to reverse a positive or negative transaction. 
        /// Once a transaction has had the reversal confirmed, it can not be reversed again. 
        /// Reversals can be confirmed and unconfirmed.
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>ReversePointsSearchResult</returns>
        public ReversePointsSearchResult ReversePoints(ImplementationDataObject data)
        {
            ReversePointsSearchResult reversePointsResponse = null;

            try
            {
                // Call the real implementation
                reversePointsResponse = ReversePoints(data.MethodData as ReversePointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (reversePointsResponse == null)
                {
                    reversePointsResponse = new ReversePointsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                reversePointsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return reversePointsResponse;
            }

            // Return the filled in response.
            return reversePointsResponse;
        }

        /// <summary>
        /// Service call to retrieve the points transaction history for an account.
        /// </summary>
        /// <param name="data">Implementation Data Object</param>
        /// <returns>TransactionSearchResult</returns>
        public TransactionSearchResult TransactionHistory(ImplementationDataObject data)
        {
            TransactionSearchResult transactionHistoryResponse = null;

            try
            {
                // Call the real implementation
                transactionHistoryResponse = TransactionHistory(data.MethodData as TransactionSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (transactionHistoryResponse == null)
                {
                    transactionHistoryResponse = new TransactionSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                transactionHistoryResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return transactionHistoryResponse;
            }

            // Return the filled in response.
            return transactionHistoryResponse;
        }


        /// <summary>
        /// Service call to hold points from the member's account based on specific criteria(Pending, Available, etc). 
        /// These points are then in a held status in the member’s account until the transaction is Approved, Canceled or possibly Expired. 
        /// Expired transaction will have to be reversed and then reloaded into the member’s account.
        /// </summary>
        /// <param name="data">ImplementationDataObject</param>
        /// <returns>HoldPointsSearchResult</returns>
        public HoldPointsSearchResult HoldPoints(ImplementationDataObject data)
        {
            HoldPointsSearchResult holdPointsResponse = null;

            try
            {
                // Call the real implementation
                holdPointsResponse = HoldPoints(data.MethodData as HoldPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (holdPointsResponse == null)
                {
                    holdPointsResponse = new HoldPointsSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                holdPointsResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return holdPointsResponse;
            }

            // Return the filled in response.
            return holdPointsResponse;
        }

        /// <summary>
        /// Service call to determine if the service is available or not.
        /// </summary>
        /// <param name="data">ImplementationDataObject</param>
        /// <returns>ServiceStausSearchResult</returns>
        public ServiceStausSearchResult ServiceStatusCheck(ImplementationDataObject data)
        {
            ServiceStausSearchResult serviceStatusResponse = null;

            try
            {
                // Call the real implementation
                serviceStatusResponse = ServiceStatusCheck(data.MethodData as ServiceStatusCheckSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                // If the response was not created within the real stub, create a very generic one and populate an error
                if (serviceStatusResponse == null)
                {
                    serviceStatusResponse = new ServiceStausSearchResult();
                }

                // Populate errors
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "CYRABEX");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                serviceStatusResponse.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // Create an Events Log entry should never happen - the subsystem should not error
                EventServiceHelper.MakeLogEntry("ProcessingError", this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                // Return the response
                return serviceStatusResponse;
            }

            // Return the filled in response.
            return serviceStatusResponse;
        }

        #endregion

        #region Cleanup Code

        /// <summary>
        /// Destructor for CYRABEXPointBankService class.
        /// </summary>
        ~CYRABEXPointBankService()
        {
            // Clean up resources using the 'false' param because we don't want to touch managed resoruces here. They may or may not have already
            //   been freed up by the garbage collector at this point.
            this.Dispose(false);
        }

        /// <summary>
        /// De-allocates all the resources held by this CYRABEXPointBankService object before it is GC'd.
        /// </summary>
        public void Dispose()
        {
            // Clean up memory and resources used by this object by doing a 'true' here. This lets the dispose function know that it is 
            //   safe to clean up all resources.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Helper function which is responsible for actually freeing up resources.
        /// </summary>
        /// <param name="disposeManagedResources">True if its safe to clean up all recources</param>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Only the flag is tracked because the instance holds no unmanaged handles. HTTP
            // streams are closed inside GetCYRABEXResponseFromRequest.
            if (!this.disposed)
            {
                // Indicate that this object has been de-allocated
                this.disposed = true;
            }
        }

        #endregion Cleanup Code

        #region privates

        /// <summary>
        /// Builds a child event that shares the parent's TransactionID, which lets the log tie the
        /// provider call to the platform request. parentEvent must be non-null. If it is not an
        /// MMSEvent, ParentEvent ends up null, but TransactionID is still copied.
        /// </summary>
        private IEvent InitializeEvent(string serviceCode, string clientName, IEvent parentEvent)
        {
            MMSEvent currentEvent = null;

            try
            {
                currentEvent = new MMSEvent();
                currentEvent.ParentEvent = parentEvent as MMSEvent;
                currentEvent.EventID = Guid.NewGuid();
                currentEvent.TransactionID = parentEvent.TransactionID;
                currentEvent.ServiceID = EventServiceHelper.GetServiceIdFromServiceCode(serviceCode);
                currentEvent.ClientName = clientName;
                currentEvent.StartDateTime = DateTime.Now;
                currentEvent.Mode = Mode.Start;
            }
            catch
            {
                throw;
            }

            return currentEvent;
        }

        private void InitializeProviderEvent(IEvent parentEvent, string operationName)
        {
            try
            {
                string serviceCode = "CYRABEX";
                // The service code is the prefix plus the operation, for example
                // "CYRABEX.BasicMemberProfile". This string must match a code that
                // EventServiceHelper can resolve to a service id.
                providerEvent = InitializeEvent(serviceCode + "." + operationName, marsEvent.ClientName, parentEvent);
                MMSEvent currentEvent = providerEvent as MMSEvent;
                EventServiceHelper.CreateEvent(currentEvent);
            }
            catch
            {
                throw;
            }
        }

        private void UpdateProviderEvent(Mode mode)
        {
            try
            {
                // Requires providerEvent from an earlier InitializeProviderEvent call. The Invoke
                // methods call this in their catch blocks too, so a failure inside
                // InitializeProviderEvent itself reaches here with whatever providerEvent the
                // instance held before.
                providerEvent.EndDateTime = DateTime.Now;
                providerEvent.Mode = mode;
                MMSEvent currentEvent = providerEvent as MMSEvent;
                EventServiceHelper.CreateEvent(currentEvent);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Service handler  to validate the point balance. 
        /// This is the first method called by the program during a normal authentication pattern  
        /// and is used as a high-level existence/password check on the account. 
        /// </summary>
        /// <param name="participantIdentity">ParticipantIdentity Structure</param>
        /// <param name="appData">Application data</param>
        /// <param name="iEvent">IEvent Object</param>
        /// <returns>PointBalanceSearchResult</returns>
        private PointBalanceSearchResult PointBalance(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            PointBalanceSearchResult pointBalanceResponse = null;

            try
            {
                 // Must be set before validation and the provider call, since both log against
                 // marsEvent.
                 marsEvent=iEvent;

                //Initializing the pointBalanceREsponse
                pointBalanceResponse= InitializePointBalanceResponse(participantIdentity);
                
                CYRABEXRequestResponse.OTA_ReadRQ pointBalanceRequest;

                //Validate the input PointBalance Request for checking for null Values
                ServiceStatus validationStatus = ValidatePointBalanceRequest(participantIdentity);

                //Ifthe result is valid status then construct the request for sending it further to call the Service provider
                if (validationStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    //Building the PointBalance Request
                    pointBalanceRequest = BuildPointBalanceRequest(participantIdentity, appData);
                    // The result is passed by ref and filled in place, so the participant identity
                    // set by InitializePointBalanceResponse survives. The AccountInfo and
                    // Demographics paths replace their result object instead.
                    ProcessPointBalanceResponse(pointBalanceRequest, ref pointBalanceResponse);
                }
                else
                {
                    pointBalanceResponse.status = validationStatus;
                }
            }
            catch
            {
                throw;
            }

            return pointBalanceResponse;
        }

        /// <summary>
        /// Process the PointBalanceDetails by calling the CYRABEX api to get the PointBalanceResposne.
        /// </summary>
        /// <param name="cyrabexRequest"></param>
        /// <param name="pointBalanceResponse"></param>
        private void ProcessPointBalanceResponse(CYRABEXRequestResponse.OTA_ReadRQ cyrabexRequest, ref PointBalanceSearchResult pointBalanceResponse)
        {
            ServiceStatus status;
            CYRABEXRequestResponse.OTA_ProfileReadRS response;
            CYRABEXRequestResponse.MemberShip cyrabexMemberShip = new CYRABEXRequestResponse.MemberShip();
            int membershipIndex = 0;

            try
            { 
                // Call the CYRABEX service
                response = this.InvokeCYRABEXForPointBalance(cyrabexRequest, out status);

                // Validate the result
                if (status.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    // Convert the reponse object to the required structure
                    pointBalanceResponse.participant.pointBalance = new ParticipantPointBalance();

                    // A null body with a SUCCESS call status leaves status exactly as
                    // InitializePointBalanceResponse built it.
                    if (response != null)
                    {
                        // Check if the results contain errors
                        if (response.errors != null && response.errors.error != null && response.errors.error.Count > 0)
                        {
                            pointBalanceResponse.status = this.GetMarsStatusFromCYRABEXResponse(response.errors.error);
                        }
                        else
                        {
                            if (response.profiles != null && response.profiles.profileInfo != null && response.profiles.profileInfo.Count > 0)
                            {
                                // Read the membership extension of the customer and take the points balance from it
                                var customer = response.profiles.profileInfo[0].profile.customer;
                                // The membership data arrives as an XML fragment inside one of the
                                // customer's TPA extensions, found by substring. With no such
                                // extension FindIndex returns -1, the indexer throws, and the
                                // public wrapper reports PROCESS_FAILURE.
                                membershipIndex = customer.tpaExtensions.FindIndex(extension => extension.Contains("MemberShip"));
                                cyrabexMemberShip = (CYRABEXRequestResponse.MemberShip)XmlHelper.XmlToObject(cyrabexMemberShip, customer.tpaExtensions[membershipIndex]);
                                pointBalanceResponse.participant.pointBalance.pointBalance = cyrabexMemberShip.PointsBalance.ToString();
                            }

                            // Update the status structure with the success code.
                            pointBalanceResponse.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                        }
                    }
                }
                else
                {
                    pointBalanceResponse.status = status;
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This procedure is used to translate the CYRABEX error message to a MARS error code 
        /// and PopulateStausStructure with the corresponding MARS error Message.
        /// </summary>
        /// <param name="pointBalanceFailureResponse"></param>
        /// <returns></returns>
        private ServiceStatus GetMarsStatusFromCYRABEXResponse(List<CYRABEXRequestResponse.Error> pointBalanceFailureResponse)
        {
            // Only the first partner error decides the status; later errors in the list are
            // ignored. populateDetailedMessage is false, so DetailedMessage holds just the
            // partner's shortText. An empty list would throw here, so callers check Count > 0
            // first.
            ServiceStatus serviceStatus = null;
            try
            {              
                // Process the status message from the response based upon the error code
                switch (pointBalanceFailureResponse[0].code)
                {
                    // Partner codes are compared as exact strings, including the alphanumeric ones
                    // such as "A64". Unlisted codes fall to UNKNOWN_ERROR, the same as "197".
                    case "187":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "197":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.UNKNOWN_ERROR, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "237":
                    case "367":
                    case "407":
                    case "A64":
                    case "A90":
                    case "448":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "400":
                    case "D74":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.INVALID_REQUEST, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "297":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.ORDER_LINEITEM_REQUIRED, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "320":
                    case "450":
                    case "536":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.DATA_VALIDATION_ERROR, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "321":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "710":
                    case "A57":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.PAYMENT_POINTS_ERROR, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "E03":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.TIMEOUT, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    case "726":
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                    default:
                        {
                            serviceStatus = this.PopulateStatus(ErrorFields.UNKNOWN_ERROR, null, false);
                            serviceStatus.DetailedMessage.Add(pointBalanceFailureResponse[0].shortText);
                            break;
                        }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// This function is used to invoke CYRABEX service for PointBalance 
        /// and return the reponse object 
        /// </summary>
        /// <param name="pointBalanceRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private CYRABEXRequestResponse.OTA_ProfileReadRS InvokeCYRABEXForPointBalance(CYRABEXRequestResponse.OTA_ReadRQ pointBalanceRequest, out ServiceStatus serviceCallStatus)
        {
            // Never throws for transport or parse failures. Those are reported through
            // serviceCallStatus as TIMEOUT or SUBSYTEM_EXCEPTION, and the method returns null.
            // Callers must check the status before they touch the returned object.
            string cyrabexResponse = string.Empty;
            CYRABEXRequestResponse.OTA_ProfileReadRS pointBalanceResponse = null;
            serviceCallStatus = new ServiceStatus();
            string serviceURI = string.Empty;
            string cyrabexRequestString = string.Empty;
            string cyrabexResponseString = string.Empty;

            // Get the service address form the config file
            if (ConfigurationManager.AppSettings["BasicMemberProfileUri"] != null)
            {
                serviceURI = ConfigurationManager.AppSettings["BasicMemberProfileUri"];
            }

            try
            {
                // Initialize the Event
                InitializeProviderEvent(this.marsEvent, "BasicMemberProfile");

                // Serialize the request and log it
                cyrabexRequestString = XmlHelper.ObjectToXml<CYRABEXRequestResponse.OTA_ReadRQ>(pointBalanceRequest);
                // This request carries no pin, because BuildPointBalanceRequest sets only
                // MembershipID and surname, so it is logged without MaskPin. The event start time
                // is reset right after this entry, so the measured duration covers only the HTTP
                // call and parsing.
                EventServiceHelper.MakeLogEntry("Sending PointBalanceRequest to CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexRequestString, Severity.Info);

                // Set the start date time of the event
                providerEvent.StartDateTime = DateTime.Now;

                // Call the CYRABEX api
                cyrabexResponse = GetCYRABEXResponseFromRequest(pointBalanceRequest, serviceURI);

                // Deserialize the response in order to process it further
                pointBalanceResponse = serializer.Deserialize<CYRABEXRequestResponse.OTA_ProfileReadRS>(cyrabexResponse);

                // Serialize the response back to XML in order to log it
                cyrabexResponseString = XmlHelper.ObjectToXml<CYRABEXRequestResponse.OTA_ProfileReadRS>(pointBalanceResponse);

                // Update the Event with EndDateTime and Message Log
                UpdateProviderEvent(Mode.Normal);

                // Log the response
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(cyrabexResponseString);
                XmlNode node = doc.GetElementsByTagName("success")[0];
                // Only the first element named "success" is touched, and only in the logged copy;
                // the deserialized object is unchanged. The comparison ignores case, so "true" and
                // "TRUE" are both left as they are.
                if (node != null && node.InnerText.ToUpper() != "TRUE")
                {
                    // Set the status code value empty if error is there as 
                    // it converts to boolean false by deafult even if it does not contain any value in XML
                    node.InnerText = string.Empty;
                }
                string eventMessage = doc.InnerXml;
                EventServiceHelper.MakeLogEntry("Received PointBalanceResponse from CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, eventMessage, Severity.Info);

                // update the status
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (System.Net.WebException webEx)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);

                // Only WebExceptionStatus.Timeout maps to TIMEOUT. HTTP error statuses, DNS
                // failures and refused connections all become SUBSYTEM_EXCEPTION.
                if (webEx != null && webEx.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                }
                else
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                }

                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, webEx, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }

            return pointBalanceResponse;
        }

        /// <summary>
        /// Function to send a request to the CYRABEX endpoint and return the response as a string
        /// </summary>
        /// <param name="cyrabexRequest"></param>
        /// <param name="uri"></param>
        /// <returns></returns>
        private string GetCYRABEXResponseFromRequest(CYRABEXRequestResponse.OTA_ReadRQ cyrabexRequest, string uri)
        {
            // Shared by all three operations. The request is serialized to JSON and POSTed to the
            // configured base URI with the membership id and a trailing slash appended, so the
            // configured URI must end with a path separator. Example: base ".../members/" and id
            // "123" give ".../members/123/".
            HttpWebRequest cyrabexWebRequest = null;
            Stream requestStream = null;
            string cyrabexResponse = string.Empty;
            WebResponse webResponse = null;
            StreamReader reader = null;
            int timeOut = 0;
            string authToken = string.Empty;

            // Get the Service Timeout from the config file
            if (ConfigurationManager.AppSettings["TimeOut"] != null)
            {
                // The configured value is passed to HttpWebRequest.Timeout, which counts in
                // milliseconds; for example "30000" allows 30 seconds. Without the setting the
                // value stays 0. A non-numeric value throws FormatException, which the calling
                // Invoke method reports as SUBSYTEM_EXCEPTION.
                timeOut = Convert.ToInt32(ConfigurationManager.AppSettings["TimeOut"]);
            }

            // Get the AuthToken from the config file
            if (ConfigurationManager.AppSettings["AuthToken"] != null)
            {
                authToken = ConfigurationManager.AppSettings["AuthToken"];
            }

            // Build the authorization header
            string authKeyValue = string.Format("{0}:{1}", "authToken", authToken);

            try
            {
                // The JavaScriptSerializer instance is the same field used for deserializing, so
                // its settings apply in both directions. The header is added as the single string
                // "authToken:<value>", which WebHeaderCollection.Add splits at the colon into name
                // and value.
                var request = serializer.Serialize(cyrabexRequest);
                // Append the membershipId to the endpoint
                uri = uri + cyrabexRequest.MembershipID + "/";

               // Create Webrequest for the endpoint URI
                cyrabexWebRequest = (HttpWebRequest)WebRequest.Create(uri);

                // Encode the request data as ISO-8859-1
                byte[] requestBytes = Encoding.GetEncoding("iso-8859-1").GetBytes(request);

                // Add authorization key to the header
                cyrabexWebRequest.Headers.Add(authKeyValue);

                // Set the Request Method Type as POST
                cyrabexWebRequest.Method = "POST";

                // Set the content type and length of the request
                cyrabexWebRequest.ContentType = "application/json";
                // ContentLength must be the byte count of the ISO-8859-1 encoding, not the string
                // length. That encoding yields one byte per character, and characters outside it
                // are replaced during encoding.
                cyrabexWebRequest.ContentLength = requestBytes.Length;

                // Set the time out value for the service call
                cyrabexWebRequest.Timeout = timeOut;

                // Initialize a new stream for writing data
                using (requestStream = cyrabexWebRequest.GetRequestStream())
                {
                    
                    // Writing the request to the stream
                    requestStream.Write(requestBytes, 0, requestBytes.Length);
                }

                // Get the response from the endpoint
                using (webResponse = cyrabexWebRequest.GetResponse())
                {
                  // The StreamReader uses its default UTF-8 decoding whatever charset the partner
                  // declares.
                  reader = new StreamReader(webResponse.GetResponseStream());
                  cyrabexResponse = reader.ReadToEnd();
                }
            }
            finally
            {
                // Cleanup the resources
                if (requestStream != null)
                {
                    requestStream.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }

            return cyrabexResponse;
        }

        /// <summary>
        /// Masks the member's pin in a serialized request before it is logged
        /// </summary>
        /// <param name="requestXml">Serialized request</param>
        /// <returns>Serialized request without the pin value</returns>
        private static string MaskPin(string requestXml)
        {
            // Replaces the content of every <pin> element, empty ones included, so
            // "<pin>1234</pin>" is logged as "<pin>****</pin>". Only the XML logging copy is
            // masked; the JSON sent to the partner keeps the real pin.
            return string.IsNullOrEmpty(requestXml) ? requestXml : Regex.Replace(requestXml, "<pin>[^<]*</pin>", "<pin>****</pin>");
        }

        /// <summary>
        /// Build the PointBalance request
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <param name="applicationData"></param>
        /// <returns></returns>
        private CYRABEXRequestResponse.OTA_ReadRQ BuildPointBalanceRequest(ParticipantIdentity participantIdentity, MarsFramework.Entities.ApplicationData applicationData)
        {
            CYRABEXRequestResponse.OTA_ReadRQ cyrabexPointBalanceRequest = null;

            try
            {
                // Initialize the request
                cyrabexPointBalanceRequest = new CYRABEXRequestResponse.OTA_ReadRQ();

                // If identity details are not null, set it to the structure
                if (participantIdentity != null)
                {
                    // ValidatePointBalanceRequest has already rejected blank identifiers by the
                    // time this runs.
                    cyrabexPointBalanceRequest.MembershipID = participantIdentity.accountIdentifier;
                }
           
                if(applicationData!=null)
                {
                    cyrabexPointBalanceRequest.surname = applicationData.GetAttributeValueByCd("Surname");
                }
           }
            catch
            {
                throw;
            }
            return cyrabexPointBalanceRequest;
        }

        /// <summary>
        /// validate PointBalanceRequest
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <returns></returns>
        private ServiceStatus ValidatePointBalanceRequest(ParticipantIdentity participantIdentity)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                // Validate the point balance request
                if (!string.IsNullOrWhiteSpace(participantIdentity.accountIdentifier))
                {
                    // The balance check needs only the account identifier. AccountInfo,
                    // Demographics and RedeemPoints also require a non-blank password, which is
                    // sent as the pin.
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, new Dictionary<string, string>(), true);
                    EventServiceHelper.MakeLogEntry("PointBalance - Missing AccountIdentifier(s)",
                        this.marsEvent, AppDomain.CurrentDomain.FriendlyName, "Missing AccountIdentifier", Severity.Error);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Initializing the PointBalanceResponse object
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <returns></returns>
        private PointBalanceSearchResult InitializePointBalanceResponse(ParticipantIdentity participantIdentity)
        {
            PointBalanceSearchResult pointBalanceResponse = null;

            try
            {
                // Initialize the search result
                pointBalanceResponse = new PointBalanceSearchResult();

                // Inatialize the participant
                pointBalanceResponse.participant = new Participant();

                // Assign participant identifier
                if (participantIdentity != null)
                {
                    pointBalanceResponse.participant.participantIdentity = participantIdentity;
                }
            }
            catch
            {
                throw;
            }
            return pointBalanceResponse;
        }

        /// <summary>
        /// Service handler  to validate the membership account's info. 
        /// </summary>
        /// <param name="participantIdentity">ParticipantIdentity Structure</param>
        /// <param name="appData">Application data</param>
        /// <param name="iEvent">IEvent Object</param>
        /// <returns>AccountInfoSearchResult</returns>
        public AccountInfoSearchResult AccountInfo(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            AccountInfoSearchResult accountInfoResponse = null;

            try
            {
                marsEvent = iEvent;
                accountInfoResponse = this.InitializeAccountInfoResponse(participantIdentity);
                CYRABEXRequestResponse.FullMemberProfileRequest cyrabexAccountInfoRequest;

                ServiceStatus validationStatus = ValidateAccountInfoRequest(participantIdentity);

                if (validationStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    cyrabexAccountInfoRequest = BuildAccountInfoRequest(participantIdentity, appData);
                    // The result from ProcessAccountInfoResponse replaces the initialized one, so
                    // on partner errors the caller's participantIdentity is no longer attached. On
                    // success the identity is rebuilt from the partner's membershipID.
                    accountInfoResponse = this.ProcessAccountInfoResponse(cyrabexAccountInfoRequest);
                }
                else
                {
                    accountInfoResponse.status = validationStatus;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return accountInfoResponse;
        }

        /// <summary>
        /// Service handler to validate the membership account's info. 
        /// </summary>
        /// <param name="cyrabexAccountInfoRequest">Member's profile info request</param>
        /// <returns>AccountInfoSearchResult</returns>
        private AccountInfoSearchResult ProcessAccountInfoResponse(CYRABEXRequestResponse.OTA_ReadRQ cyrabexAccountInfoRequest)
        {
            ServiceStatus serviceCallStatus;

            CYRABEXRequestResponse.FullMemberProfileResponse accountInfoResponse;
            AccountInfoSearchResult accountInfoSearchResult = new AccountInfoSearchResult();
            CYRABEXRequestResponse.MemberShip cyrabexMemberShip = new CYRABEXRequestResponse.MemberShip();
            int membershipIndex = 0;

            Address address;
            ContactNumber contactNumber;

            try
            {
                accountInfoResponse = InvokeCYRABEXForAccountInfo(cyrabexAccountInfoRequest, out serviceCallStatus);
             
                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    if (accountInfoResponse != null)
                    {
                        // Check if the results contain errors
                        if (accountInfoResponse.errors != null && accountInfoResponse.errors.error != null && accountInfoResponse.errors.error.Count > 0)
                        {
                            accountInfoSearchResult.status = this.GetMarsStatusFromCYRABEXResponse(accountInfoResponse.errors.error);
                        }
                        else
                        {
                            if (accountInfoResponse.profiles != null && accountInfoResponse.profiles.profileInfo != null && accountInfoResponse.profiles.profileInfo.Count > 0)
                            {
                                var customer = accountInfoResponse.profiles.profileInfo[0].profile.customer;

                                // Read the membership extension of the customer
                                membershipIndex = customer.tpaExtensions.FindIndex(extension => extension.Contains("MemberShip"));
                                cyrabexMemberShip = (CYRABEXRequestResponse.MemberShip)XmlHelper.XmlToObject(cyrabexMemberShip, customer.tpaExtensions[membershipIndex]);

                                accountInfoSearchResult.participant = new Participant();
                                accountInfoSearchResult.participant.contactInformation = new IndividualInformation();
                                accountInfoSearchResult.participant.contactInformation.contactInformation = new ParticipantDemographics();
                                accountInfoSearchResult.participant.contactInformation.contactInformation.contactName = new ContactName();
                                accountInfoSearchResult.participant.contactInformation.contactInformation.addresses = new Collection<Address>();
                                accountInfoSearchResult.participant.participantIdentity = new ParticipantIdentity();
                                accountInfoSearchResult.participant.pointBalance = new ParticipantPointBalance();
                                accountInfoSearchResult.participant.contactInformation.contactInformation.contactNumbers = new Collection<ContactNumber>();

                                // Set membership id
                                if (customer.custLoyalty[0].membershipID != null)
                                {
                                    // Assumes custLoyalty has at least one entry; an empty list
                                    // throws, and the wrapper reports PROCESS_FAILURE.
                                    accountInfoSearchResult.participant.participantIdentity.accountIdentifier = customer.custLoyalty[0].membershipID;
                                }

                                // Set points balance
                                if (cyrabexMemberShip != null)
                                {
                                    accountInfoSearchResult.participant.pointBalance.pointBalance = cyrabexMemberShip.PointsBalance.ToString();
                                }

                                // Set the contact name
                                if (customer.personName.givenName != null && customer.personName.givenName.Count > 0)
                                {
                                    accountInfoSearchResult.participant.contactInformation.contactInformation.contactName.firstName = customer.personName.givenName[0].ToString();
                                }
                                if (customer.personName.surname != null)
                                {
                                    accountInfoSearchResult.participant.contactInformation.contactInformation.contactName.lastName = customer.personName.surname;
                                }
                                if (customer.personName.middleName != null && customer.personName.middleName.Count > 0)
                                {
                                    accountInfoSearchResult.participant.contactInformation.contactInformation.contactName.middleName = customer.personName.middleName[0].ToString();
                                }

                                // Set the first address
                                if (customer.address != null && customer.address.Count > 0 && !string.IsNullOrWhiteSpace(customer.address[0].ToString()))
                                {
                                    // Only the first address is mapped. addressLine[0] is read
                                    // unconditionally, so an address with no lines throws; lines 2
                                    // and 3 are optional.
                                    var customerAddress = customer.address[0];
                                    address = new Address();
                                    address.addressLine1 = customerAddress.addressLine[0].ToString();

                                    if (customerAddress.addressLine.Count >= 2)
                                    {
                                        address.addressLine2 = customerAddress.addressLine[1].ToString();
                                    }

                                    if (customerAddress.addressLine.Count >= 3)
                                    {
                                        address.addressLine3 = customerAddress.addressLine[2].ToString();
                                    }

                                    if (!string.IsNullOrWhiteSpace(customerAddress.cityName))
                                    {
                                        address.city = customerAddress.cityName;
                                    }
                                    if (!string.IsNullOrWhiteSpace(customerAddress.postalCode))
                                    {
                                        address.postalCode = customerAddress.postalCode;
                                    }
                                    if (customerAddress.stateProv != null && !string.IsNullOrWhiteSpace(customerAddress.stateProv.stateCode))
                                    {
                                        address.stateProvince = customerAddress.stateProv.stateCode;
                                    }
                                    // countryName is dereferenced without a null check, unlike
                                    // stateProv above.
                                    if (!string.IsNullOrWhiteSpace(customerAddress.countryName.code))
                                    {
                                        address.countryCode = customerAddress.countryName.code;
                                    }
                                    if (!string.IsNullOrEmpty(customerAddress.type))
                                    {
                                        if (string.Compare(customerAddress.type, "1") == 0)
                                        {
                                            address.addressType = conResidential;
                                        }
                                        else if (string.Compare(customerAddress.type, "2") == 0)
                                        {
                                            address.addressType = conBusiness;
                                        }
                                        else if (string.Compare(customerAddress.type, "3") == 0)
                                        {
                                            address.addressType = conOther;
                                        }
                                    }

                                    accountInfoSearchResult.participant.contactInformation.contactInformation.addresses.Add(address);
                                }

                                // Set the first phone number
                                if (customer.telephone != null && customer.telephone.Count != 0)
                                {
                                    contactNumber = new ContactNumber();

                                    if (!string.IsNullOrWhiteSpace(customer.telephone[0].phoneNumber))
                                    {
                                        contactNumber.phoneNumber = customer.telephone[0].phoneNumber;
                                    }
                                    // Location type "7" maps to Mobile. "6" and every other value,
                                    // including null, map to Home.
                                    if (string.Compare(customer.telephone[0].phoneLocationType, "6") == 0)
                                    {
                                        contactNumber.phoneType = PhoneType.Home;
                                    }
                                    else if (string.Compare(customer.telephone[0].phoneLocationType, "7") == 0)
                                    {
                                        contactNumber.phoneType = PhoneType.Mobile;
                                    }
                                    else
                                    {
                                        contactNumber.phoneType = PhoneType.Home;
                                    }
                                    accountInfoSearchResult.participant.contactInformation.contactInformation.contactNumbers.Add(contactNumber);
                                }
                            }

                            accountInfoSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                        }
                    }
                }
                else
                {
                    accountInfoSearchResult.status = serviceCallStatus;
                }

                // If the call status is SUCCESS but the body is null, the result is returned with
                // no status and no participant.
                return accountInfoSearchResult;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Invoke the CYRABEX full member profile service for the account info
        /// </summary>
        /// <param name="cyrabexAccountInfoRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private CYRABEXRequestResponse.FullMemberProfileResponse InvokeCYRABEXForAccountInfo(CYRABEXRequestResponse.OTA_ReadRQ cyrabexAccountInfoRequest, out ServiceStatus serviceCallStatus)
        {
            CYRABEXRequestResponse.FullMemberProfileResponse accountInfoResponse = null;
            serviceCallStatus = new ServiceStatus();
            string cyrabexResponse = string.Empty;
            string serviceURI = string.Empty;
            string cyrabexRequestString = string.Empty;
            string cyrabexResponseString = string.Empty;

            // Get the service address form the config file
            if (ConfigurationManager.AppSettings["FullMemberProfileUri"] != null)
            {
                serviceURI = ConfigurationManager.AppSettings["FullMemberProfileUri"];
            }

            try
            {
                // Initialize the Event
                InitializeProviderEvent(marsEvent, "FullMemberProfile");

                // Serialize the request and log it
                cyrabexRequestString = MaskPin(XmlHelper.ObjectToXml<CYRABEXRequestResponse.OTA_ReadRQ>(cyrabexAccountInfoRequest));
                EventServiceHelper.MakeLogEntry("Sending AccountInfoRequest to CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexRequestString, Severity.Info);

                // Set the start date time of the event
                providerEvent.StartDateTime = DateTime.Now;

                // Call the CYRABEX api
                cyrabexResponse = GetCYRABEXResponseFromRequest(cyrabexAccountInfoRequest, serviceURI);

                // Deserialize the response into class CYRABEXRequestResponse.FullMemberProfileResponse 
                accountInfoResponse = serializer.Deserialize<CYRABEXRequestResponse.FullMemberProfileResponse>(cyrabexResponse);

                // Serialize the response back to XML in order to log it
                cyrabexResponseString = XmlHelper.ObjectToXml<CYRABEXRequestResponse.FullMemberProfileResponse>(accountInfoResponse);

                // Update the Event with EndDateTime  Message Log
                UpdateProviderEvent(Mode.Normal);

                // Log the response
                EventServiceHelper.MakeLogEntry("Received AccountInfoResponse from CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexResponseString, Severity.Info);

                // update the status
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (System.Net.WebException webEx)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);

                if (webEx != null && webEx.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                }
                else
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                }

                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, webEx, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }

            return accountInfoResponse;
        }

        /// <summary>
        /// Build the AccountInfo request
        /// </summary>
        /// <param name="participantIdentity">ParticipantIdentity Object</param>
        /// <param name="appData">ApplicationData Object</param>
        /// <returns>CYRABEXRequestResponse.FullMemberProfileRequest</returns>
        private CYRABEXRequestResponse.FullMemberProfileRequest BuildAccountInfoRequest(ParticipantIdentity participantIdentity, ApplicationData appData)
        {
            CYRABEXRequestResponse.FullMemberProfileRequest cyrabexAccountInfoRequest = null;

            try
            {
                // Initialize a new request
                cyrabexAccountInfoRequest = new CYRABEXRequestResponse.FullMemberProfileRequest();

                // Update the memberss details in the request object
                if (participantIdentity != null)
                {
                    cyrabexAccountInfoRequest.MembershipID = participantIdentity.accountIdentifier;
                    cyrabexAccountInfoRequest.pin = participantIdentity.accountPassword;
                }

                if (appData != null)
                {
                    cyrabexAccountInfoRequest.surname = appData.GetAttributeValueByCd("Surname");
                }

            }
            catch (Exception)
            {
                throw;
            }
            return cyrabexAccountInfoRequest;
        }

        /// <summary>
        /// Validate the AccountInfo request
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <returns></returns>
        private ServiceStatus ValidateAccountInfoRequest(ParticipantIdentity participantIdentity)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(participantIdentity.accountIdentifier)
                    && !string.IsNullOrWhiteSpace(participantIdentity.accountPassword))
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, new Dictionary<string, string>(), true);
                    EventServiceHelper.MakeLogEntry("AccountInfo - Missing AccountIdentifier(s)",
                       this.marsEvent, AppDomain.CurrentDomain.FriendlyName, "Missing AccountIdentifier(s)", Severity.Error);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Initializing the AccountInfoResponse object
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <returns></returns>
        private AccountInfoSearchResult InitializeAccountInfoResponse(ParticipantIdentity participantIdentity)
        {
            AccountInfoSearchResult accountInfoResponse = null;

            try
            {
                accountInfoResponse = new AccountInfoSearchResult();

                // Initialize participant details
                accountInfoResponse.participant = new Participant();

                if (participantIdentity != null)
                {
                    accountInfoResponse.participant.participantIdentity = participantIdentity;
                }
            }
            catch
            {
                throw;
            }
            return accountInfoResponse;
        }

        /// <summary>
        /// Service handler for CancelPoints, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public CancelPointsSearchResult CancelPoints(CancelPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            CancelPointsSearchResult cancelPointsResponse = null;

            try
            {
                // Not-implemented operations still assign marsEvent and log the outgoing result,
                // so every platform call leaves a log entry.
                marsEvent = iEvent;
                cancelPointsResponse = new CancelPointsSearchResult();
                cancelPointsResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("CancelPointsResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, cancelPointsResponse, Severity.Info);
            }
            catch
            {
                throw;
            }
            return cancelPointsResponse;
        }

        /// <summary>
        /// Service handler for TransactionHistory, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public TransactionSearchResult TransactionHistory(TransactionSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            TransactionSearchResult transactionHistoryResponse = null;

            try
            {
                marsEvent = iEvent;
                transactionHistoryResponse = new TransactionSearchResult();
                transactionHistoryResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("TransactionHistoryResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, transactionHistoryResponse, Severity.Info);
            }
            catch
            {
                throw;
            }
            return transactionHistoryResponse;
        }

        /// <summary>
        /// Service handler for ReversePoints, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public ReversePointsSearchResult ReversePoints(ReversePointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ReversePointsSearchResult reversePointsResponse = null;

            try
            {
                marsEvent = iEvent;
                reversePointsResponse = new ReversePointsSearchResult();
                reversePointsResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("ReversePointsResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, reversePointsResponse, Severity.Info);
            }
            catch
            {
                throw;
            }
            return reversePointsResponse;
        }

        /// <summary>
        /// Service handler for ReturnPoints, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public ReturnPointsSearchResult ReturnPoints(ReturnPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ReturnPointsSearchResult returnPointsResponse = null;

            try
            {
                marsEvent = iEvent;
                returnPointsResponse = new ReturnPointsSearchResult();
                returnPointsResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("ReturnPointsResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, returnPointsResponse, Severity.Info);
            }
            catch
            {
                throw;
            }

            return returnPointsResponse;
        }

        /// <summary>
        /// Service handler to redeem points from the member's account
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public RedeemPointsSearchResult RedeemPoints(RedeemPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            RedeemPointsSearchResult redeemPointsResponse = null;
            ServiceStatus validationStatus;

            try
            {

                marsEvent = iEvent;
                // An empty result is created first so the FormatException branch below has an
                // object to attach its status to.
                redeemPointsResponse = this.InitializeRedeemPointsResponse();
                // searchOptions and its participantIdentity are dereferenced without a null check,
                // so both must be present.
                validationStatus = this.ValidateRedeemPointsRequest(searchOptions);
                if (validationStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ cyrabexRedeemPointsRequest = this.BuildRedeemPointsRequest(searchOptions, appData, iEvent);
                    redeemPointsResponse = this.ProcessRedeemPointsResponse(cyrabexRedeemPointsRequest);
                }
                else
                {
                    redeemPointsResponse.status = validationStatus;
                }

            }

            catch (Exception ex)
            {
                // Convert.ToInt32 and Convert.ToDecimal failures on pointAmount or item quantity
                // surface as FormatException. They are recognized here by their English message
                // text, so a localized runtime message would not match and the exception would
                // propagate instead.
                if (ex.Message != null && ex.Message.Trim().ToLower().Contains("input string was not in a correct format"))
                {
                    validationStatus = this.PopulateStatus(ErrorFields.DATA_VALIDATION_ERROR, null, true);
                    validationStatus.DetailedMessage.Add("ErrorDescription: Invalid Input Type Received");
                    EventServiceHelper.MakeLogEntry("RedeemPoints - Invalid Input",
                    this.marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);

                    redeemPointsResponse.status = validationStatus;

                    return redeemPointsResponse;

                }
                else
                {
                    // Any other exception goes to the public RedeemPoints wrapper, which reports
                    // PROCESS_FAILURE.
                    throw ex;
                }
            }

            return redeemPointsResponse;
        }

        /// <summary>
        /// Call the CYRABEX redemption service and translate its response
        /// </summary>
        /// <param name="cyrabexRedeemPointsRequest"></param>
        /// <returns></returns>
        private RedeemPointsSearchResult ProcessRedeemPointsResponse(CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ cyrabexRedeemPointsRequest)
        {
            ServiceStatus serviceCallStatus;
            CYRABEXRequestResponse.RdeemptionRootObject redeemPointsResponse;
            RedeemPointsSearchResult redeemPointsSearchResult = new RedeemPointsSearchResult();

            try
            {
                redeemPointsResponse = this.InvokeCYRABEXForRedeemPoints(cyrabexRedeemPointsRequest, out serviceCallStatus);

                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    if (redeemPointsResponse != null)
                    {
                        // Check if the results contain errors
                        if (redeemPointsResponse.errors != null && redeemPointsResponse.errors.error != null && redeemPointsResponse.errors.error.Count > 0)
                        {
                            redeemPointsSearchResult.status = this.GetMarsStatusFromCYRABEXResponse(redeemPointsResponse.errors.error);
                        }
                        else
                        {
                            redeemPointsSearchResult.transactionInformation = new TransactionInformation();
                            // Set the certificate number as the transaction reference code
                            if (redeemPointsResponse.purchaseItemInfo.paymentInformation.loyaltyRedemption.certificateNumber != null)
                            {
                                // The partner's certificate number becomes the platform's
                                // transaction reference. If it is absent, the reference stays
                                // unset but the status is still SUCCESS. purchaseItemInfo,
                                // paymentInformation and loyaltyRedemption are dereferenced
                                // without checks.
                                redeemPointsSearchResult.transactionInformation.transactionReferenceCode = redeemPointsResponse.purchaseItemInfo.paymentInformation.loyaltyRedemption.certificateNumber;
                            }
                            redeemPointsSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                        }
                    }
                }
                else
                {
                    redeemPointsSearchResult.status = serviceCallStatus;
                }

                return redeemPointsSearchResult;
            }
            catch
            {
                throw;
            }
        }

        private CYRABEXRequestResponse.RdeemptionRootObject InvokeCYRABEXForRedeemPoints(CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ cyrabexRedeemPointsRequest, out ServiceStatus serviceCallStatus)
        {
            CYRABEXRequestResponse.RdeemptionRootObject redeemPointsResponse = null;
            string cyrabexResponse = string.Empty;
            serviceCallStatus = new ServiceStatus();
            string serviceURI = string.Empty;
            string cyrabexRequestString = string.Empty;
            string cyrabexResponseString = string.Empty;

            // Get the service address form the config file
            if (ConfigurationManager.AppSettings["RedeemPointsUri"] != null)
            {
                serviceURI = ConfigurationManager.AppSettings["RedeemPointsUri"];
            }

            try
            {
                // Initialize the Event
                InitializeProviderEvent(marsEvent, "RedeemPoints");

                // Serialize the request and log it
                cyrabexRequestString = MaskPin(XmlHelper.ObjectToXml<CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ>(cyrabexRedeemPointsRequest));
                EventServiceHelper.MakeLogEntry("Sending RedeemPoints request to CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexRequestString, Severity.Info);

                // Set the start date time of the event
                providerEvent.StartDateTime = DateTime.Now;

                // Call the CYRABEX api
                cyrabexResponse = GetCYRABEXResponseFromRequest(cyrabexRedeemPointsRequest, serviceURI);

                // Deserialize the response into class CYRABEXRequestResponse.RdeemptionRootObject 
                redeemPointsResponse = serializer.Deserialize<CYRABEXRequestResponse.RdeemptionRootObject>(cyrabexResponse);

                // Serialize the response back to XML in order to log it
                cyrabexResponseString = XmlHelper.ObjectToXml<CYRABEXRequestResponse.RdeemptionRootObject>(redeemPointsResponse);

                // Update the Event with EndDateTime  Message Log
                UpdateProviderEvent(Mode.Normal);

                // Log the response
                EventServiceHelper.MakeLogEntry("Received RedeemPoints Response from CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexResponseString, Severity.Info);

                // update the status
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (System.Net.WebException webEx)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);

                if (webEx != null && webEx.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                }
                else
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                }

                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, webEx, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }

            return redeemPointsResponse;
        }

        /// <summary>
        /// Builds one partner line item per order line, not per platform item. conversionRate is
        /// declared outside the item loop, so a value parsed for one item stays in place for later
        /// items. Since redeemParms is the same for every item, the value is the same each time.
        /// </summary>
        private CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ BuildRedeemPointsRequest(RedeemPointsSearchOptions searchOptions, ApplicationData applicationData, IEvent iEvent)
        {
            decimal awardPointsCost;
            decimal itemSell;
            decimal C_SALESTAX;
            decimal C_SHIPPING;
            decimal C_RDMPTFEE;
            decimal conversionRate = 0;


            CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ cyrabexRedeemPointsRequest = null;

            try
            {
                //Get List of Order Line Item 
                List<CYRABEXRequestResponse.LineItems> lineItems = new List<CYRABEXRequestResponse.LineItems>();

                if (searchOptions != null)
                {
                    // Initialize the cyrabexRedeemPointsRequest
                    cyrabexRedeemPointsRequest = new CYRABEXRequestResponse.CYRABEXRedeem_PurchaseItemRQ();

                    // Assign search options
                    cyrabexRedeemPointsRequest.MembershipID = searchOptions.participantIdentity.accountIdentifier;
                    cyrabexRedeemPointsRequest.pin = searchOptions.participantIdentity.accountPassword;



                    if (searchOptions.redemptionDetails != null)
                    {

                        if (searchOptions.redemptionDetails.orderInformation != null)
                        {
                            // A null order id is sent as an empty string rather than omitted.
                            cyrabexRedeemPointsRequest.orderDescription = searchOptions.redemptionDetails.orderInformation.currentOrderId ?? string.Empty;
                        }
                        
                        if (searchOptions.redemptionDetails.redemptionInformation != null)
                        {
                            // Throws FormatException for a non-numeric pointAmount; RedeemPoints
                            // catches that and reports it as DATA_VALIDATION_ERROR.
                            cyrabexRedeemPointsRequest.redeemedPointsTotal = Convert.ToInt32(searchOptions.redemptionDetails.redemptionInformation.pointAmount);
                        }
                        if (searchOptions.redemptionDetails.items != null && searchOptions.redemptionDetails.items.Count > 0)
                        {
                            List<string> processedItems = new List<string>();
                            // Every item needs non-null itemInformation, and the grouping query
                            // also reads pricingInformation.billableComponents of every item
                            // without a null check.
                            foreach (Item item in searchOptions.redemptionDetails.items)
                            {
                                // Count the items on the same order line that carry a delivery price
                                var data = from otherItem in searchOptions.redemptionDetails.items
                                           where otherItem.pricingInformation.billableComponents.Any(bc => bc.componentName == "P_DELSELL")
                                           && otherItem.itemInformation.orderItemLineNumber == item.itemInformation.orderItemLineNumber
                                           group 1 by otherItem.itemInformation.orderItemLineNumber into grouped
                                           select new
                                           {
                                               lineItemCount = grouped.Count()
                                           };
                                // The count of items that share this item's orderItemLineNumber
                                // and carry a P_DELSELL component. It is 0 when none of them do.
                                // Example: line "1" holding two items, one with P_DELSELL, gives
                                // 1.
                                int olCount = data.Select(ol => ol.lineItemCount).FirstOrDefault();

                                // No item on this line carries a delivery price, so the first item
                                // seen for the line represents it and later items with the same
                                // line number are skipped.
                                if (olCount == 0)    //Not Grouped
                                {
                                    if (processedItems.Any(vl => vl == item.itemInformation.orderItemLineNumber))
                                    {
                                        continue;
                                    }
                                    processedItems.Add(item.itemInformation.orderItemLineNumber);
                                }
                                else    //Grouped
                                {
                                    // Some items on this line carry a delivery price, so only
                                    // those are eligible. The first of them represents the line,
                                    // and items without P_DELSELL are never sent, even when they
                                    // come first.
                                    if (!item.pricingInformation.billableComponents.Any(bc => bc.componentName == "P_DELSELL"))
                                    {
                                        continue;
                                    }
                                    if (processedItems.Any(vl => vl == item.itemInformation.orderItemLineNumber))
                                    {
                                        continue;
                                    }
                                    processedItems.Add(item.itemInformation.orderItemLineNumber);
                                }
                                CYRABEXRequestResponse.LineItems lineItem = new CYRABEXRequestResponse.LineItems();
                                if (!string.IsNullOrEmpty(item.catalogInformation.catalogItemDescription))
                                {
                                    // A description of exactly 59 characters is kept whole, while
                                    // anything longer is cut to 58. Example: 70 characters become
                                    // 58.
                                    if (item.catalogInformation.catalogItemDescription.Length > 59)
                                    {
                                        lineItem.awardLongDescription = item.catalogInformation.catalogItemDescription.Substring(0, 58);      //Max length
                                    }
                                    else
                                    {
                                        lineItem.awardLongDescription = item.catalogInformation.catalogItemDescription;
                                    }
                                    if (item.catalogInformation.catalogItemDescription.Length > 30)
                                    {
                                        // A description of exactly 30 characters is kept whole,
                                        // while anything longer is cut to 29.
                                        lineItem.awardShortDescription = item.catalogInformation.catalogItemDescription.Substring(0, 29);    //Max length
                                    }
                                    else
                                    {
                                        lineItem.awardShortDescription = item.catalogInformation.catalogItemDescription;
                                    }

                                }
                                // quantity multiplies companyCost below. A non-numeric value
                                // throws FormatException, which is handled as
                                // DATA_VALIDATION_ERROR.
                                lineItem.quantity = Convert.ToInt32(item.itemInformation.quantity);
                                if (item.pricingInformation != null && item.pricingInformation.billableComponents != null && item.pricingInformation.billableComponents.Count > 0)
                                {
                                    // A missing component makes the lookup return "", TryParse
                                    // fails, and the value becomes 0. The names must be given in
                                    // upper case because getBillableComponentValue upper-cases
                                    // only the stored names.
                                    awardPointsCost = decimal.TryParse(this.getBillableComponentValue(item.pricingInformation.billableComponents, "P_DELSELL"), out awardPointsCost) ? awardPointsCost : 0;
                                    itemSell = decimal.TryParse(this.getBillableComponentValue(item.pricingInformation.billableComponents, "C_ITEMSELL"), out itemSell) ? itemSell : 0;
                                    C_SALESTAX = decimal.TryParse(this.getBillableComponentValue(item.pricingInformation.billableComponents, "C_SALESTAX"), out C_SALESTAX) ? C_SALESTAX : 0;
                                    C_SHIPPING = decimal.TryParse(this.getBillableComponentValue(item.pricingInformation.billableComponents, "C_SHIPPING"), out C_SHIPPING) ? C_SHIPPING : 0;
                                    C_RDMPTFEE = decimal.TryParse(this.getBillableComponentValue(item.pricingInformation.billableComponents, "C_RDMPTFEE"), out C_RDMPTFEE) ? C_RDMPTFEE : 0;

                                    if (searchOptions.redemptionDetails.redemptionInformation != null && searchOptions.redemptionDetails.redemptionInformation.redeemParms != null && searchOptions.redemptionDetails.redemptionInformation.redeemParms.Count > 0)
                                    {
                                        // The parameter name is matched without regard to case.
                                        // With no redeemParms, or an unparsable value, the rate
                                        // stays 0, so the points cost contributes nothing to
                                        // companyCost.
                                        conversionRate = decimal.TryParse(this.getAccountParmValue(searchOptions.redemptionDetails.redemptionInformation.redeemParms, "conversionRate"), out conversionRate) ? conversionRate : 0;
                                    }
                                    lineItem.awardPointsCost = float.Parse(awardPointsCost.ToString());
                                    // The points are converted at conversionRate, the cash
                                    // components are added, and the total is multiplied by
                                    // quantity. Example: 1000 points at 0.005 gives 5; adding sell
                                    // 2, tax 0.5, shipping 1 and fee 0.25 gives 8.75, and quantity
                                    // 2 gives 17.5. The decimal result round-trips through a
                                    // string in the current culture to become a float.
                                    lineItem.companyCost = float.Parse((((awardPointsCost * conversionRate) + itemSell + C_SALESTAX + C_SHIPPING + C_RDMPTFEE) * lineItem.quantity).ToString());
                                }
                                if (applicationData != null)
                                {
                                    // Award and catalog ids come from application settings, so
                                    // every line item in one order gets the same values.
                                    lineItem.awardID = applicationData.GetAttributeValueByCd("AwardID");
                                    lineItem.awardType = applicationData.GetAttributeValueByCd("AwardType");
                                    lineItem.catalogID = applicationData.GetAttributeValueByCd("CatalogID");
                                }
                                lineItems.Add(lineItem);
                            }
                        }
                    }
                }
                cyrabexRedeemPointsRequest.lineItems = lineItems;

            }
            catch (Exception)
            {
                throw;
            }
            return cyrabexRedeemPointsRequest;
        }

        /// <summary>
        /// Validate the RedeemPoints request
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <returns></returns>
        private ServiceStatus ValidateRedeemPointsRequest(RedeemPointsSearchOptions searchOptions)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(searchOptions.participantIdentity.accountIdentifier)
                    && !string.IsNullOrWhiteSpace(searchOptions.participantIdentity.accountPassword))
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, new Dictionary<string, string>(), true);
                    EventServiceHelper.MakeLogEntry("RedeemPoints - Missing AccountIdentifier(s)",
                       this.marsEvent, AppDomain.CurrentDomain.FriendlyName, "Missing AccountIdentifier(s)", Severity.Error);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Initializing the RedeemPointsResponse object
        /// </summary>
        /// <returns></returns>
        private RedeemPointsSearchResult InitializeRedeemPointsResponse()
        {
            RedeemPointsSearchResult redeemPointsResponse = null;

            try
            {
                redeemPointsResponse = new RedeemPointsSearchResult();
            }
            catch
            {
                throw;
            }
            return redeemPointsResponse;
        }

        /// <summary>
        /// Service handler for IssuePoints, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public IssuePointsSearchResult IssuePoints(IssuePointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            IssuePointsSearchResult issuePointsResponse = null;

            try
            {
                marsEvent = iEvent;
                issuePointsResponse = new IssuePointsSearchResult();
                issuePointsResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("IssuePointsResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, issuePointsResponse, Severity.Info);
            }
            catch
            {
                throw;
            }

            return issuePointsResponse;
        }

        /// <summary>
        /// Service handler to get the demographic information of the account
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public DemographicsSearchResult Demographics(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            DemographicsSearchResult demographicsResponse = null;
            ServiceStatus validationStatus;
            CYRABEXRequestResponse.FullMemberProfileRequest pParticipantInfoRequest = null;

            try
            {
                marsEvent = iEvent;

                // Initialize Response 
                demographicsResponse = this.InitializeDemographicsResponse(participantIdentity);
                //Validate Request
                validationStatus = this.ValidateDemographicsRequest(participantIdentity);

                if (validationStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    pParticipantInfoRequest = this.BuildDemographicsRequest(participantIdentity, appData);
                    // As in AccountInfo, the processed result replaces the initialized one that
                    // held the caller's identity.
                    demographicsResponse = ProcessDemographicsResponse(pParticipantInfoRequest);
                }
                else
                {
                    demographicsResponse.status = validationStatus;
                }
            }
            catch
            {
                throw;
            }

            return demographicsResponse;
        }

        /// <summary>
        /// Call the CYRABEX full member profile service and translate its response into demographics
        /// </summary>
        /// <param name="pParticipantInfoRequest"></param>
        /// <returns></returns>
        private DemographicsSearchResult ProcessDemographicsResponse(CYRABEXRequestResponse.FullMemberProfileRequest pParticipantInfoRequest)
        {
            ServiceStatus serviceCallStatus;
            CYRABEXRequestResponse.FullMemberProfileResponse demographicsResponse;
            DemographicsSearchResult demographicsSearchResult;
            CYRABEXRequestResponse.MemberShip cyrabexMemberShip = new CYRABEXRequestResponse.MemberShip();
            int membershipIndex = 0;
            demographicsSearchResult = new DemographicsSearchResult();

            Address address;
            ContactNumber contactNumber;

            try
            {
                demographicsResponse = this.InvokeCYRABEXForDemographics(pParticipantInfoRequest, out serviceCallStatus);

                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    if (demographicsResponse != null)
                    {
                        // Check if the results contain errors
                        if (demographicsResponse.errors != null && demographicsResponse.errors.error != null && demographicsResponse.errors.error.Count > 0)
                        {
                            demographicsSearchResult.status = this.GetMarsStatusFromCYRABEXResponse(demographicsResponse.errors.error);
                        }
                        else
                        {
                            if (demographicsResponse.profiles != null && demographicsResponse.profiles.profileInfo != null && demographicsResponse.profiles.profileInfo.Count > 0)
                            {
                                // The same membership-extension lookup as the balance path. A
                                // missing extension throws, and the wrapper reports
                                // PROCESS_FAILURE.
                                var customer = demographicsResponse.profiles.profileInfo[0].profile.customer;

                                // Read the membership extension of the customer
                                membershipIndex = customer.tpaExtensions.FindIndex(extension => extension.Contains("MemberShip"));
                                cyrabexMemberShip = (CYRABEXRequestResponse.MemberShip)XmlHelper.XmlToObject(cyrabexMemberShip, customer.tpaExtensions[membershipIndex]);

                                // Initializing output data
                                demographicsSearchResult.participant = new Participant();
                                demographicsSearchResult.participant.contactInformation = new IndividualInformation();
                                demographicsSearchResult.participant.contactInformation.contactInformation = new ParticipantDemographics();
                                demographicsSearchResult.participant.contactInformation.contactInformation.contactName = new ContactName();
                                demographicsSearchResult.participant.contactInformation.contactInformation.addresses = new Collection<Address>();
                                demographicsSearchResult.participant.participantIdentity = new ParticipantIdentity();
                                demographicsSearchResult.participant.pointBalance = new ParticipantPointBalance();

                                // Set point balance
                                if (cyrabexMemberShip != null)
                                {
                                    demographicsSearchResult.participant.pointBalance.pointBalance = cyrabexMemberShip.PointsBalance.ToString();
                                }

                                // Only the first email address is kept.
                                if (customer.email != null && customer.email.Count > 0)
                                {
                                    demographicsSearchResult.participant.contactInformation.contactInformation.emailAddress = customer.email[0].ToString();
                                }

                                // Set the contact name
                                if (customer.personName.givenName != null && customer.personName.givenName.Count > 0)
                                {
                                    demographicsSearchResult.participant.contactInformation.contactInformation.contactName.firstName = customer.personName.givenName[0].ToString();
                                }
                                if (customer.personName.surname != null)
                                {
                                    demographicsSearchResult.participant.contactInformation.contactInformation.contactName.lastName = customer.personName.surname;
                                }
                                if (customer.personName.middleName != null && customer.personName.middleName.Count > 0)
                                {
                                    demographicsSearchResult.participant.contactInformation.contactInformation.contactName.middleName = customer.personName.middleName[0].ToString();
                                }

                                // Set contact numbers
                                demographicsSearchResult.participant.contactInformation.contactInformation.contactNumbers = new Collection<ContactNumber>();

                                // Set the first address
                                if (customer.address != null && customer.address.Count > 0 && !string.IsNullOrWhiteSpace(customer.address[0].ToString()))
                                {
                                    // Only the first address is mapped, with the same rules as
                                    // ProcessAccountInfoResponse: addressLine[0] is required and
                                    // countryName must be non-null.
                                    var customerAddress = customer.address[0];
                                    address = new Address();
                                    address.addressLine1 = customerAddress.addressLine[0].ToString();
                                    if (customerAddress.addressLine.Count >= 2)
                                    {
                                        address.addressLine2 = customerAddress.addressLine[1].ToString();
                                    }
                                    if (customerAddress.addressLine.Count >= 3)
                                    {
                                        address.addressLine3 = customerAddress.addressLine[2].ToString();
                                    }
                                    if (!string.IsNullOrWhiteSpace(customerAddress.cityName))
                                    {
                                        address.city = customerAddress.cityName;
                                    }
                                    if (!string.IsNullOrWhiteSpace(customerAddress.postalCode))
                                    {
                                        address.postalCode = customerAddress.postalCode;
                                    }
                                    if (customerAddress.stateProv != null && !string.IsNullOrWhiteSpace(customerAddress.stateProv.stateCode))
                                    {
                                        address.stateProvince = customerAddress.stateProv.stateCode;
                                    }
                                    if (!string.IsNullOrWhiteSpace(customerAddress.countryName.code))
                                    {
                                        address.countryCode = customerAddress.countryName.code;
                                    }
                                    if (!string.IsNullOrEmpty(customerAddress.type))
                                    {
                                        if (string.Compare(customerAddress.type, "1") == 0)
                                        {
                                            address.addressType = conResidential;
                                        }
                                        else if (string.Compare(customerAddress.type, "2") == 0)
                                        {
                                            address.addressType = conBusiness;
                                        }
                                        else if (string.Compare(customerAddress.type, "3") == 0)
                                        {
                                            address.addressType = conOther;
                                        }
                                    }

                                    demographicsSearchResult.participant.contactInformation.contactInformation.addresses.Add(address);
                                }

                                // Set the first phone number
                                if (customer.telephone != null && customer.telephone.Count != 0)
                                {
                                    contactNumber = new ContactNumber();
                                    if (!string.IsNullOrWhiteSpace(customer.telephone[0].phoneNumber))
                                    {
                                        contactNumber.phoneNumber = customer.telephone[0].phoneNumber;
                                    }
                                    // "7" maps to Mobile, and every other location type maps to
                                    // Home.
                                    if (string.Compare(customer.telephone[0].phoneLocationType, "6") == 0)
                                    {
                                        contactNumber.phoneType = PhoneType.Home;
                                    }
                                    else if (string.Compare(customer.telephone[0].phoneLocationType, "7") == 0)
                                    {
                                        contactNumber.phoneType = PhoneType.Mobile;
                                    }
                                    else
                                    {
                                        contactNumber.phoneType = PhoneType.Home;
                                    }
                                    demographicsSearchResult.participant.contactInformation.contactInformation.contactNumbers.Add(contactNumber);
                                }
                            }

                            demographicsSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                        }
                    }
                }
                else
                {
                    demographicsSearchResult.status = serviceCallStatus;
                }

                return demographicsSearchResult;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Invoke the CYRABEX full member profile service for the demographics
        /// </summary>
        /// <param name="getDemographicsRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private CYRABEXRequestResponse.FullMemberProfileResponse InvokeCYRABEXForDemographics(CYRABEXRequestResponse.FullMemberProfileRequest getDemographicsRequest, out ServiceStatus serviceCallStatus)
        {
            CYRABEXRequestResponse.FullMemberProfileResponse demographicsResponse = null;
            serviceCallStatus = new ServiceStatus();
            string cyrabexResponse = string.Empty;
            string serviceURI = string.Empty;
            string cyrabexRequestString = string.Empty;
            string cyrabexResponseString = string.Empty;

            // Get the service address form the config file
            if (ConfigurationManager.AppSettings["FullMemberProfileUri"] != null)
            {
                serviceURI = ConfigurationManager.AppSettings["FullMemberProfileUri"];
            }

            try
            {
                // Initialize the Event
                InitializeProviderEvent(marsEvent, "FullMemberProfile");

                // Serialize the request and log it
                cyrabexRequestString = MaskPin(XmlHelper.ObjectToXml<CYRABEXRequestResponse.FullMemberProfileRequest>(getDemographicsRequest));
                EventServiceHelper.MakeLogEntry("Sending UserInformationRequest to CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexRequestString, Severity.Info);

                // Set the start date time of the event
                providerEvent.StartDateTime = DateTime.Now;

                // Call the CYRABEX api
                cyrabexResponse = GetCYRABEXResponseFromRequest(getDemographicsRequest, serviceURI);

                // Deserialize the response into class CYRABEXRequestResponse.FullMemberProfileResponse 
                demographicsResponse = serializer.Deserialize<CYRABEXRequestResponse.FullMemberProfileResponse>(cyrabexResponse);

                // Serialize the response back to XML in order to log it
                cyrabexResponseString = XmlHelper.ObjectToXml<CYRABEXRequestResponse.FullMemberProfileResponse>(demographicsResponse);

                // Update the Event with EndDateTime  Message Log
                UpdateProviderEvent(Mode.Normal);

                // Log the response
                EventServiceHelper.MakeLogEntry("Received UserInformationResponse from CYRABEX", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, cyrabexResponseString, Severity.Info);

                // update the status
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (System.Net.WebException webEx)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);

                if (webEx != null && webEx.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                }
                else
                {
                    serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                }

                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, webEx, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                // Update the Event with Panic Log
                UpdateProviderEvent(Mode.Panic);

                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }

            return demographicsResponse;
        }

        /// <summary>
        /// Build the Demographics request
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <param name="appData"></param>
        /// <returns></returns>
        private CYRABEXRequestResponse.FullMemberProfileRequest BuildDemographicsRequest(ParticipantIdentity participantIdentity, ApplicationData appData)
        {
            CYRABEXRequestResponse.FullMemberProfileRequest getDemographicsRequest = null;

            try
            {
                // Initialize a new request
                getDemographicsRequest = new CYRABEXRequestResponse.FullMemberProfileRequest();

                // Update the memberss details in the request object
                if (participantIdentity != null)
                {
                    // Demographics reuses the full member profile endpoint and request shape that
                    // AccountInfo uses, pin included.
                    getDemographicsRequest.MembershipID = participantIdentity.accountIdentifier; 
                    getDemographicsRequest.pin = participantIdentity.accountPassword;
                }

                if (appData != null)
                {
                    getDemographicsRequest.surname = appData.GetAttributeValueByCd("Surname");
                }
            }
            catch (Exception)
            {
                throw;
            }

            return getDemographicsRequest;
        }

        /// <summary>
        /// Validate the Demographics request
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <returns></returns>
        private ServiceStatus ValidateDemographicsRequest(ParticipantIdentity participantIdentity)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(participantIdentity.accountIdentifier)
                    && !string.IsNullOrWhiteSpace(participantIdentity.accountPassword))
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, new Dictionary<string, string>(), true);
                    EventServiceHelper.MakeLogEntry("Demographics - Missing AccountIdentifier(s)",
                       this.marsEvent, AppDomain.CurrentDomain.FriendlyName, "Missing AccountIdentifier(s)", Severity.Error);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Initializing the DemographicsResponse object
        /// </summary>
        /// <param name="participantIdentity"></param>
        /// <returns></returns>
        private DemographicsSearchResult InitializeDemographicsResponse(ParticipantIdentity participantIdentity)
        {
            DemographicsSearchResult demographicsResponse = null;

            try
            {
                // Initialize the search result
                demographicsResponse = new DemographicsSearchResult();

                // Inatialize the participant
                demographicsResponse.participant = new Participant();

                // Assign participant identifier
                if (participantIdentity != null)
                {
                    demographicsResponse.participant.participantIdentity = participantIdentity;
                }
            }
            catch
            {
                throw;
            }
            return demographicsResponse;
        }

        /// <summary>
        /// Service handler for HoldPoints, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private HoldPointsSearchResult HoldPoints(HoldPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            HoldPointsSearchResult holdPointsResponse = null;

            try
            {
                marsEvent = iEvent;
                holdPointsResponse = new HoldPointsSearchResult();
                holdPointsResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("HoldPointsResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, holdPointsResponse, Severity.Info);
            }
            catch
            {
                throw;
            }

            return holdPointsResponse;
        }

        /// <summary>
        /// Service handler for ServiceStatusCheck, not implemented for CYRABEX
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private ServiceStausSearchResult ServiceStatusCheck(ServiceStatusCheckSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ServiceStausSearchResult serviceStatusResponse = null;

            try
            {
                marsEvent = iEvent;
                serviceStatusResponse = new ServiceStausSearchResult();
                serviceStatusResponse.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("ServiceStatusCheckResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, serviceStatusResponse, Severity.Info);
            }
            catch
            {
                throw;
            }
            return serviceStatusResponse;
        }

        /// <summary>
        /// Populates the service response structure
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="parameters"></param>
        /// <param name="populateDetailedMessage"></param>
        /// <returns></returns>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage)
        {
            // ErrorFields entries have the form "code|detail|message". At least three parts are
            // required, because message[2] is read whenever populateDetailedMessage is true and
            // message[1] is read when it is true as well. Split always returns at least one
            // element, so the Length check never fails. A non-numeric code gives StatusCode 0.
            int statuCode = 0;
            string returnDetailedMessage;
            ServiceStatus serviceStatus = null;

            try
            {
                serviceStatus = new ServiceStatus();

                // Initializing detailed message
                serviceStatus.DetailedMessage = new Collection<string>();

                // Splitting the errormessage into array based on | values
                string[] message = errorMessage.Split('|');

                // If message array is greater than 0, populate the error message structure
                if (message.Length > 0)
                {
                    // Set the status code
                    serviceStatus.StatusCode = int.TryParse(message[0], out statuCode) ? statuCode : 0;

                    // Set the detailed message
                    if (populateDetailedMessage)
                    {
                        // Set the initial value of detailed message
                        returnDetailedMessage = message[1];

                        // A null parameters dictionary skips substitution entirely. An empty
                        // dictionary also skips it, since the loop body never runs, so braces in
                        // the template remain in both cases.
                        if (parameters != null)
                        {
                            // Replace the value of the business/method specific error
                            foreach (KeyValuePair<string, string> key in parameters)
                            {
                                // Replaces the bare key and then strips every brace. For example
                                // "{ErrorCode}" with ErrorCode=42 becomes "{42}" and then "42".
                                // The stripping runs once per parameter and removes braces from
                                // substituted values as well.
                                returnDetailedMessage = returnDetailedMessage.Replace(key.Key, key.Value);
                                // Replace empty characters
                                returnDetailedMessage = returnDetailedMessage.Replace("{", "");
                                returnDetailedMessage = returnDetailedMessage.Replace("}", "");
                            }
                        }

                        serviceStatus.DetailedMessage.Add(returnDetailedMessage);
                    }

                    // Set the status message
                    serviceStatus.StatusMessage = message[2];
                }
            }
            catch
            {
                throw;
            }

            return serviceStatus;
        }

        /// <summary>
        /// Overloaded method to Populates the service response structure
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="parameters"></param>
        /// <param name="populateDetailedMessage"></param>
        /// <param name="displayMessage"></param>
        /// <returns></returns>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage, string displayMessage)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                serviceStatus = this.PopulateStatus(errorMessage, parameters, populateDetailedMessage);
                // Same as the three-argument form, with DisplayMessage added on top.
                serviceStatus.DisplayMessage = displayMessage;
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        ///  Get the error code from errormessage
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private long GetStatusCodeFromErrorMessage(string errorMessage)
        {
            // Returns 0 for a null, blank or non-numeric entry. Callers compare the result against
            // the SUCCESS code, so a malformed entry would match only when SUCCESS itself parses
            // to 0.
            long statuCode = 0;

            try
            {
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    // Splitting the errormessage into array based on | values
                    string[] message = errorMessage.Split('|');

                    // If message array is greater than 0, populate the error message structure
                    if (message.Length > 0)
                    {
                        // Set the status code value
                        long.TryParse(message[0], out statuCode);
                    }
                }
            }
            catch
            {
                throw;
            }
            return statuCode;
        }

        private string getAccountParmValue(Collection<AccountParm> parms, string parmName)
        {
            string rtVal = null;
            // Both sides are upper-cased, so the match ignores case. When several parameters
            // match, the first in collection order wins. With no match the result is null, and the
            // caller's TryParse then yields 0.
            IEnumerable<AccountParm> matches = parms.Where((ap) => ((ap.parmName != null) && ap.parmName.ToUpper() == parmName.ToUpper()));
            if (matches.Count() > 0)
            {
                rtVal = matches.ElementAt(0).parmValue;
            }
            return rtVal;
        }

        private string getBillableComponentValue(Collection<BillableComponent> billableComponents, string componentName)
        {
            // Only the stored component name is upper-cased, so componentName must already be
            // given in upper case; "p_delsell" would never match. The first match wins, and no
            // match returns "" rather than null.
            IEnumerable<BillableComponent> wantedComponents = billableComponents.Where((bc) => ((bc.componentName != null) && bc.componentName.ToUpper() == componentName));
            if (wantedComponents.Count() > 0)
            {
                return wantedComponents.ElementAt(0).componentValue;
            }
            return "";
        }

        #endregion
    }
}
