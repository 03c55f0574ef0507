/*
 * Calls MethodExecute's partner, payment, user and operation requests against a BackOffice server.
 * Each test checks either what comes back or what the server wrote to its Output log.
 */
using AllaNix;
using AllaNix.ItemsData;
using AllaNix.Methods;

namespace Tests;

/// <summary>The app's own server calls against the back-office stand-in.</summary>
public sealed class BackOfficeTests : IDisposable
{
    readonly BackOffice server = new();

    /// <summary>
    /// Settings.ipPort is static, so pointing it at this instance's server sends every
    /// MethodExecute call of the test there. xUnit builds a new instance for each test, and with it
    /// a new server with fresh balances.
    /// </summary>
    public BackOfficeTests() => Settings.ipPort = server.Address;

    public void Dispose() => server.Dispose();

    [Fact]
    public async Task KnownCardGivesItsPartnerAndUnknownGivesNull()
    {
        var partner = await MethodExecute.GetPartner("1002");
        Assert.Equal((2, 500m, 120m), (partner.ID, partner.BalanceBonuses, partner.BalancePrePayment));
        Assert.Null(await MethodExecute.GetPartner("9999"));
    }

    [Fact]
    public async Task PaymentLowersPrepaidAndBonus()
    {
        MethodExecute.SavePayments(new PaymentsSend
        {
            PrePay = new Prepayments { PartnerID = 2, Sum = -120 },
            Bonus = new Bonuses { PartnerID = 2, Sum = -180 },
        });
        var partner = await MethodExecute.GetPartner("1002");
        // Traced: bonus 500 - 180 = 320 and prepaid 120 - 120 = 0, starting from the balances card
        // 1002 showed in the first test.
        Assert.Equal((320m, 0m), (partner.BalanceBonuses, partner.BalancePrePayment));
    }

    [Fact]
    public async Task WrongPasswordGivesNoUser()
    {
        Assert.Null(await MethodExecute.GetUsers("nope"));
        Assert.Equal(3, (await MethodExecute.GetUsers("2222")).RoleID);
    }

    [Fact]
    public void DocumentIsSentWithItsVenueAndType()
    {
        Settings.CurrentObject = new ObjectItems { ID = 2 };
        var row = new OperationsMobile(new Operations { DocNumber = 7, GoodID = 5, CurrentQuantity = 3, ObjectID = 2, OperType = 4 }) { UserID = 1 };
        MethodExecute.SaveOperations(new List<OperationsMobile> { row }, 4);
        var output = server.Output;
        Assert.Contains("operation saved: object 2, type 4, 1 rows", output);
        // The quantity is logged with three decimals, so 3 appears as 3.000.
        Assert.Contains("document 7, good 5, quantity 3.000, user 1", output);
    }
}
