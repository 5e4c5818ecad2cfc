using System;

/// <summary>
/// Sends the game's requests to the server and completes each with the server's reply.
/// </summary>
public class WWWManager : UnityService<WWWManager>
{
    public void Commit(IRESTRequest request)
    {
        throw new NotImplementedException();
    }
}
