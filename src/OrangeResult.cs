/*
 * Immutable result of an SDK call: a code, a detail code and a message. When no message is passed
 * and the code is a defined ResultCode value, the message is looked up from a fixed table.
 * Otherwise the passed message is kept, or the empty default stays. IsSuccess tests the raw code
 * against zero.
 */
using CaldaNix.Internal;

public class OrangeResult 
{
    private int _resultCode;
    private int _detailResultCode;

    /// <summary>
    /// Starts empty so Message is never null: a null argument takes the lookup branch instead of
    /// being stored.
    /// </summary>
    private string _resultMessage = "";

    public OrangeResult(int resultCode, string resultMessage = null, int detailResultCode = 0)
    {
        _resultCode = resultCode;
        _detailResultCode = detailResultCode;

        if (resultMessage == null)
        {
            // IsDefined guards the cast. An undefined code such as a server-specific number keeps
            // the empty message.
            if (System.Enum.IsDefined(typeof(ResultCode), resultCode))
                SetResultMessageWithCode((ResultCode)resultCode);
        }
        else
        {
            // An explicit message, even an empty one, overrides the table for any code.
            _resultMessage = resultMessage;
        }
    }
    
    public int Code
    {
        get
        {
            return _resultCode;
        }
    }
    
    public string Message
    {
        get
        {
            return _resultMessage;
        }
    }

    public int DetailCode
    {
        get
        {
            return _detailResultCode;
        }
    }

    private void SetResultMessageWithCode(ResultCode resultCode)
    {
        // Defined codes missing from this switch leave the message empty.
        switch (resultCode)
        {
            case ResultCode.RESULT_SUCCESS:
                _resultMessage = "Success.";
                break;
            case ResultCode.RESULT_REQUEST_TIMEOUT:
                _resultMessage = "Failed to get response by request timeout.";
                break;
            case ResultCode.RESULT_INVALID_PARAMETER:
                _resultMessage = "Invalid parameter.";
                break;
            case ResultCode.RESULT_SERVER_ERROR:
                _resultMessage = "Server error occurred";
                break;
            case ResultCode.RESULT_NOT_EQUAL_TRANSACTION_ID:
                _resultMessage = "Transaction ID of response message is different.";
                break;
            case ResultCode.RESULT_NOT_SUPPORT_DOMAIN:
                _resultMessage = "Not supported domain.";
                break;
            case ResultCode.RESULT_DUPLICATED_REQUEST:
                _resultMessage = "Duplicated request.";
                break;
            case ResultCode.RESULT_NOT_INITIALIZED:
                _resultMessage = "Not initialized.";
                break;
            case ResultCode.RESULT_NOT_REGISTERED_IN_HSA:
                _resultMessage = "Not registered info in HSA.";
                break;
            case ResultCode.RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION:
                _resultMessage = "Failed to authenticate with Toast";
                break;
            case ResultCode.RESULT_FACEBOOK_FAILURE_LOGIN:
                _resultMessage = "Failed to login with facebook.";
                break;
            case ResultCode.RESULT_FACEBOOK_FAILURE_CANVAS_PAY:
                _resultMessage = "Failed to pay with facebook.";
                break;
            case ResultCode.RESULT_FACEBOOK_FAILURE_GET_USERINFO:
                _resultMessage = "Failed to get facebook user info.";
                break;
            case ResultCode.RESULT_PLAYER_INVALID_PHOTOSERVER_URL:
                _resultMessage = "Invalid photo server URL.";
                break;
            case ResultCode.RESULT_PAYMENT_INVALID_TRANSACTION_ID:
                _resultMessage = "Invalid payment transaction ID.";
                break;
            case ResultCode.RESULT_PAYMENT_INVALID_REQUEST_ID:
                _resultMessage = "Invalid request ID.";
                break;
            case ResultCode.RESULT_PAYMENT_INVALID_PRODUCT_URL:
                _resultMessage = "Invalid product URL.";
                break;
        }
    }
    
    public bool IsSuccess()
    {
        // Compares the raw code with 0 and ignores the detail code.
        return _resultCode == 0;
    }
}
