/// <summary>
/// Asks the server to validate a store receipt. ReceiptValidationValid holds its answer.
/// </summary>
public class PurchaseVerifyRequest : BaseRequest<PurchaseVerifyRequest>
{
    public string Data;
    public PurchaseProductType ProductType;
    public string ProductIdentifier;
    public string Detail;
    public string Signature;
    public bool ReceiptValidationValid;

    public void SetupRequest(string data, PurchaseProductType productType, string productIdentifier, string detail, string signature)
    {
        Data = data;
        ProductType = productType;
        ProductIdentifier = productIdentifier;
        Detail = detail;
        Signature = signature;
    }
}
