/*
 * Task result codes: zero means success, and negative values mean invalid arguments or errors.
 */
namespace Synergy.Management
{
    public enum TaskReturnCode
    {
        // SUCCESS
        OK = 0,

        // INVALID PARAMETERS
        InvalidCommandArguments = -1,

        // ERRORS
        InvalidChannelConfiguration = -2,
        FileNotFound = -3,
        FileFormatInvalid = -4,
        UnSupportedChannelType = -5,
        UnableToUpdateSerialNumber = -6,
        UserLoginRequired = -7,
        /// <summary>
        /// -8 to -11, -14, -16 and -17 are unassigned.
        /// </summary>
        InvalidSerialNumber = -12,
        ChannelsDoNotMatch = -13,
        InvalidPhysicalID =-15,
        DeviceSerialDoesNotMatchRequested = -22,
        CannotLoadLogger = -23,
        IOError = -24,
        /// <summary>
        /// -21 to -18 are listed in rising order, after -24.
        /// </summary>
        InvalidRadioId = -21,
        WebConnectionError = -20,
        Unknown = -19,
        FileEmpty =-18
    }
}
