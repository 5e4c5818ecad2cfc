public interface IRESTRequest
{
    string GetResponseBodyString();
}
