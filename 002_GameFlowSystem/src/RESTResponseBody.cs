/// <summary>
/// The server's reply to a request: its text and the error code it carried, if any.
/// </summary>
public class RESTResponseBody
{
    public string Text = string.Empty;
    public RequestErrorCode? ErrorCode;

    public RequestErrorCode GetErrorCode(RequestErrorCode defaultCode)
    {
        return ErrorCode ?? defaultCode;
    }
}
