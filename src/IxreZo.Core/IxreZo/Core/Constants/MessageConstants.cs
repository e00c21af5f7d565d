/*
 * Groups message identifiers by feature area into nested static classes of string constants. Each
 * value is a key of the form Message…_Text rather than display text. Because they are const, the
 * strings are copied at compile time into every assembly that references them, so changing a value
 * takes effect there only after those assemblies are rebuilt.
 */
namespace IxreZo.Core.Constants;

public static class MessageConstants
{
    public static class Auth
    {
        public const string UserIsAuthenticated = "MessageUserIsAuthenticated_Text";

        public const string UserIsNotAuthenticated = "MessageUserIsNotAuthenticated_Text";

        public const string UserIsLoggedOutSuccess = "MessageUserIsLoggedOutSuccess_Text";

        public const string UserIsLoggedInSuccess = "MessageUserIsLoggedInSuccess_Text";

        public const string UserIsLoggedInFailure = "MessageUserIsLoggedInFailure_Text";

        /// <summary>
        /// From here to LoginInfoUserDisabled, the constant names start with LoginInfo but the keys
        /// start with MessageUser; for example, LoginInfoAttemptMax holds
        /// MessageUserAttemptMax_Text. Search by the key string, not the constant name, when
        /// tracing where a text comes from.
        /// </summary>
        public const string LoginInfoIncorrect = "MessageUserInfoIncorrect_Text";

        public const string LoginInfoAttemptMax = "MessageUserAttemptMax_Text";

        public const string LoginInfoEmailInvalid = "MessageUserEmailInvalid_Text";

        public const string LoginInfoUserDeleted = "MessageUserDeleted_Text";

        public const string LoginInfoUserDisabled = "MessageUserDisabled_Text";

        public const string UserRegisterPassNotMatch = "MessageUserRegisterPassNotMatch_Text";

        public const string UserRegisterFailure = "MessageUserRegisterFailure_Text";

        public const string UserRegisterSuccess = "MessageUserRegisterSuccess_Text";

        public const string UserRegisterPassContainsSpace = "MessageUserRegisterPassContainsSpace_Text";

        public const string UserRegisterPassInvalidLength = "MessageUserRegisterPassInvalidLength_Text";

        public const string UserRegisterInvalidRefer = "MessageUserRegisterInvalidRefer_Text";

        public const string UserRegisterReferRedeem = "MessageUserRegisterReferRedeem_Text";
    }

    public static class Nodes
    {
        public const string RefreshNodesSuccess = "MessageRefreshNodesSuccess_Text";
    }

    public static class Connect
    {
        /// <summary>
        /// A first failed connection and a failed retry have separate keys, so the two can show
        /// different text.
        /// </summary>
        public const string ConnectConnectionFailure = "MessageConnectConnectionFailure_Text";

        public const string RetryConnectConnectionFailure = "MessageRetryConnectConnectionFailure_Text";
    }

    public static class Email
    {
        public const string SendEmailSuccess = "MessageSendEmailSuccess_Text";

        public const string SendEmailFailure = "MessageSendEmailFailure_Text";

        public const string EmailFormatIncorrect = "MessageEmailFormatIncorrect_Text";

        public const string EmailAlreadyRegistered = "MessageEmailAlreadyRegistered_Text";
    }

    public static class Settings
    {
        public const string SettingsIsSavedSuccess = "MessageSettingsIsSavedSuccess_Text";

        public const string SettingsIsSavedFailure = "MessageSettingsIsSavedFailure_Text";

        public const string RoutingRulesRefreshSuccess = "MessageRoutingRulesRefreshSuccess_Text";

        public const string RoutingRulesRefreshFailure = "MessageRoutingRulesRefreshFailure_Text";

        public const string VersionUpToDate = "MessageVersionUpToDate_Text";
    }

    public static class General
    {
        public const string GenericErrorMessage = "MessageGenericError_Text";

        /// <summary>
        /// These four alert constants end in Message, but their keys end in Title_Text; for
        /// example, GenericAlertErrorMessage holds MessageGenericAlertErrorTitle_Text.
        /// </summary>
        public const string GenericAlertErrorMessage = "MessageGenericAlertErrorTitle_Text";

        public const string GenericAlertWarningMessage = "MessageGenericAlertWarningTitle_Text";

        public const string GenericAlertSuccessMessage = "MessageGenericAlertSuccessTitle_Text";

        public const string GenericAlertInfoMessage = "MessageGenericAlertInfoTitle_Text";

        public const string CopyTextSuccessMessage = "MessageCopyTextSuccess_Text";

        public const string NetworkFailureMessage = "MessageNetworkFailure_Text";
    }
}
