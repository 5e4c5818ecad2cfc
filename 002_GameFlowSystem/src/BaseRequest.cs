/// <summary>
/// A request to the game server. The caller sets it up, subscribes to OnCompleted and commits it to
/// WWWManager, which raises OnCompleted once the reply is in.
/// </summary>
public abstract class BaseRequest<TSelf> : IRESTRequest where TSelf : BaseRequest<TSelf>
{
    public delegate void OnCompletedHandler(RequestResult result, TSelf request);
    public event OnCompletedHandler OnCompleted;

    public RESTResponseBody ResponseBody = new RESTResponseBody();

    public string GetResponseBodyString()
    {
        return ResponseBody.Text;
    }

    public RESTResponseBody GetResponseBody()
    {
        return ResponseBody;
    }

    public void Complete(RequestResult result)
    {
        if (OnCompleted != null)
        {
            OnCompleted(result, (TSelf)this);
        }
    }
}
