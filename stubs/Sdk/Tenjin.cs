// Stand-in of the Tenjin attribution SDK for running the game headless; not the SDK. One kept instance per API key; it prints what it is sent.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Tenjin
{
    static Dictionary<string, BaseTenjin> instances;

    public static BaseTenjin getInstance(string apiKey)
    {
        instances ??= new Dictionary<string, BaseTenjin>();
        string key = apiKey ?? "";
        if (!instances.TryGetValue(key, out BaseTenjin instance))
        {
            instance = new BaseTenjin(apiKey);
            instances[key] = instance;
            EngineHost.Print("[Tenjin] getInstance " + apiKey + ": new instance");
        }
        return instance;
    }
}

public class BaseTenjin
{
    internal BaseTenjin(string apiKey)
    {
        ApiKey = apiKey;
    }

    public string ApiKey { get; }

    public void Connect()
    {
        EngineHost.Print("[Tenjin] Connect " + ApiKey);
    }

    public void OptIn()
    {
        EngineHost.Print("[Tenjin] OptIn " + ApiKey);
    }

    public void OptOut()
    {
        EngineHost.Print("[Tenjin] OptOut " + ApiKey);
    }

    /// <summary>
    /// Only prints; the real SDK sends the purchase, with receipt and signature, to Tenjin.
    /// </summary>
    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        EngineHost.Print("[Tenjin] Transaction " + productId + " x" + quantity + " at " + unitPrice.ToString(CultureInfo.InvariantCulture) + " " + currencyCode + ", transaction " + (transactionId ?? "-") + ", receipt " + (receipt == null ? "none" : receipt.Length + " chars") + ", signature " + (signature == null ? "none" : "given"));
    }
}
