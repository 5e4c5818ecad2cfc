using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Sends the game's requests to the server and completes each with the server's reply. A request is
/// posted as JSON (its public fields) to "&lt;server&gt;/&lt;request class name&gt;", with the logged-in
/// user id in the UserId header; each member of the reply fills the request's field of that name.
/// At start it reads the server status page and the server clock.
/// </summary>
public class WWWManager : UnityService<WWWManager>
{
    private const string TAG = "WWWManager";

    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public override void Start()
    {
        UnityServiceManager.Instance.StartCoroutine(ReadServerStatusAndTime());
    }

    public void Commit(IRESTRequest request)
    {
        UnityServiceManager.Instance.StartCoroutine(Send(request));
    }

    private IEnumerator ReadServerStatusAndTime()
    {
        WWW status = new WWW(ServerUrl("status"));
        WWW time = new WWW(ServerUrl("time"));
        yield return status;
        WWWStashboard.SetServerStatus(RecordAnswer(status) && status.error == null ? ReadReply<ServerStatus>(status, "Status") : ServerStatus.Unknown);
        WWWCustom.DebugLog("Server status: " + WWWStashboard.ServerCurrentStatus, TAG);

        yield return time;
        if (RecordAnswer(time) && time.error == null)
        {
            WWWCache.Instance.ServerTimeOffset = ReadReply<DateTime>(time, "ServerTime") - DateTime.UtcNow;
            WWWCache.Instance.IsServerTimeValid = true;
            WWWCustom.DebugLog("Server time: " + WWWCache.Instance.GetServerTime(), TAG);
        }
    }

    private IEnumerator Send(IRESTRequest request)
    {
        string name = request.GetType().Name;
        RESTResponseBody body = request.GetResponseBody();

        if (Cheats.EnableRequestDebug && Cheats.RequestError != RequestErrorCode.None)
        {
            // The debug menu's chosen error stands for the server's answer.
            yield return null;
            body.ErrorCode = Cheats.RequestError;
            WWWCustom.DebugLogWarning(name + ": forced error " + Cheats.RequestError, TAG);
            request.Complete(RequestResult.Failed);
            yield break;
        }

        Dictionary<string, string> headers = new Dictionary<string, string>
        {
            { "Content-Type", "application/json" },
            { "UserId", WWWCache.Instance.LoginUserId }
        };
        byte[] postData = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(request, request.GetType(), _jsonOptions));
        WWW www = new WWW(ServerUrl(name), postData, headers);
        yield return www;

        RecordAnswer(www);
        body.Text = www.text;
        if (www.error != null)
        {
            WWWCustom.DebugLogWarning(name + ": " + www.error, TAG);
            request.Complete(RequestResult.Failed);
            yield break;
        }

        foreach (KeyValuePair<string, JsonNode> member in JsonNode.Parse(www.text).AsObject())
        {
            FieldInfo field = request.GetType().GetField(member.Key);
            field.SetValue(request, member.Value.Deserialize(field.FieldType, _jsonOptions));
        }
        if (request is PurchaseVerifyRequest && Cheats.EnableRequestDebug && Cheats.RequestFailToVerifyPurchase)
        {
            // The debug menu's purchase failure stands for the server's verdict on the receipt.
            ((PurchaseVerifyRequest)request).ReceiptValidationValid = false;
        }
        WWWCustom.DebugLog(name + ": " + RequestResult.Success, TAG);
        request.Complete(RequestResult.Success);
    }

    private static string ServerUrl(string path)
    {
        return ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.ServerUrl + "/" + path;
    }

    /// <summary>
    /// Tells WWWStashboard whether the server answered, even with an error; true when it did.
    /// </summary>
    private static bool RecordAnswer(WWW www)
    {
        bool answered = www.responseHeaders.ContainsKey("STATUS");
        WWWStashboard.SetServerAnswered(answered);
        return answered;
    }

    private static T ReadReply<T>(WWW www, string member)
    {
        return JsonNode.Parse(www.text)[member].Deserialize<T>(_jsonOptions);
    }
}
