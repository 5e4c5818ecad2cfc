/// <summary>
/// A request as WWWManager sends it: it fills the response body, then completes the request.
/// </summary>
public interface IRESTRequest
{
    string GetResponseBodyString();
    RESTResponseBody GetResponseBody();
    void Complete(RequestResult result);
}
