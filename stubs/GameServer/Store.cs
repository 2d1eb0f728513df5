// Stand-in for the platform store's in-app billing: nothing is charged. A payment answers "not paid"
// (a null receipt, on the next frame) unless a test sets Store.Paid = true in code; then the receipt
// is one the game server accepts once for that product.
using System;
using Neptune.Http;

public static class Store
{
    public static bool Paid;

    public static void Pay(string productId, Action<string> callback)
    {
        string receipt = Paid ? GameServer.IssueReceipt(productId) : null;
        Transport.Later(() => callback(receipt));
    }
}
