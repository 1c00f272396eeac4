/// <summary>
/// The result code of a server call (`res` in every answer). Success is 0 and the callers spell it
/// five ways, all the same value.
/// </summary>
public enum Result
{
    SUCCESS = 0,
    OK = 0,
    Ok = 0,
    Success = 0,
    SUCCEED = 0,
    ERR_UNKNOWN = 1,
    ERR_HANDLED = 2,
    ERR_INVALID_REQUEST = 3,
    ERR_INVALID_RECEIPT = 4,
    ERR_INVALID_LEVEL = 5,
    ERR_INVALID_ARCADE = 6,
}
