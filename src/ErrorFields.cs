namespace CYRABEX
{
    /// <summary>
    /// The statuses that the service answers with, each as "code|detail|message". PopulateStatus
    /// puts the code into StatusCode, the detail into DetailedMessage (with its {Name} parameters
    /// filled in) and the message into StatusMessage.
    /// </summary>
    public static class ErrorFields
    {
        public const string SUCCESS = "100|Request processed successfully|SUCCESS";
        public const string PROCESS_FAILURE = "200|{ExternalServiceCallName} processing failed with error {ErrorCode}: {ErrorDescription}|PROCESS_FAILURE";
        public const string NOT_IMPLEMENTED = "201|This operation is not implemented by the provider|NOT_IMPLEMENTED";
        public const string PARTICIPANT_ERROR = "202|Missing or invalid participant identity|PARTICIPANT_ERROR";
        public const string SUBSYTEM_EXCEPTION = "203|The provider's service could not be reached or failed|SUBSYTEM_EXCEPTION";
        public const string UNKNOWN_ERROR = "204|The provider answered an unknown error|UNKNOWN_ERROR";
        public const string INVALID_REQUEST = "205|The provider could not read the request|INVALID_REQUEST";
        public const string ORDER_LINEITEM_REQUIRED = "206|The order needs at least one line item|ORDER_LINEITEM_REQUIRED";
        public const string DATA_VALIDATION_ERROR = "207|A value of the request is not valid|DATA_VALIDATION_ERROR";
        public const string MISSING_REQUIRED_FIELD = "208|A required field of the request is missing|MISSING_REQUIRED_FIELD";
        public const string PAYMENT_POINTS_ERROR = "209|The account does not hold enough points|PAYMENT_POINTS_ERROR";
        public const string TIMEOUT = "210|The provider's service did not answer in time|TIMEOUT";
    }
}
