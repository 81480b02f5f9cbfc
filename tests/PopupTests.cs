/*
 * Checks the delinquency transfer popup end to end over HTTP. Open posts the example page's form
 * with an account key and the Open button and expects the popup's URL in the reply. It then
 * fetches the popup, whose applet the server holds in the session reached through the client's
 * cookie. Transfer posts the popup's hidden fields back with the chosen checkbox values and the
 * Transfer button. Tests that transfer rewrite the account's stored milestone.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// HTTP tests against the site at SITE_URL, as a browser uses it: cookies, view state, postbacks.
public class PopupTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own client and
    /// cookies, and therefore its own session.
    /// </summary>
    private readonly HttpClient m_Client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL")!) };
    /// <summary>
    /// Holds the popup page from the last Open; Transfer reposts its hidden fields, so Open must
    /// come first.
    /// </summary>
    private string m_Popup = "";

    /// <summary>
    /// Expects the attributes in the order type, name, id, value; values are HTML-decoded so that
    /// they post back as the server rendered them.
    /// </summary>
    private static Dictionary<string, string> Hidden(string html) => Regex.Matches(html, "type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
        .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    private async Task<string> Post(string page, string html, params (string, string)[] fields)
    {
        var form = Hidden(html).Select(f => KeyValuePair.Create(f.Key, f.Value)).Concat(fields.Select(f => KeyValuePair.Create(f.Item1, f.Item2)));
        var response = await m_Client.PostAsync(page, new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    // Opens the popup for a key as the example page does; returns the popup's page.
    private async Task<string> Open(int key)
    {
        string host = await Post("Default.aspx", await m_Client.GetStringAsync("Default.aspx"), ("Key", key.ToString()), ("Open", "Open"));
        Assert.Contains("DelinquencyTransferPopup.aspx", host);
        return m_Popup = await m_Client.GetStringAsync("DelinquencyTransferPopup.aspx");
    }

    private static string Type(string popup) => Regex.Match(popup, "value=\"(\\w*)\" readonly").Groups[1].Value;
    /// <summary>
    /// Each value is a grid row's cells joined by '|', in page order.
    /// </summary>
    private static string[] Rows(string popup) => Regex.Matches(popup, "checkbox\" name=\"grdDelinquencyTransfer\" value=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
    private Task<string> Transfer(params (string, string)[] row) => Post("DelinquencyTransferPopup.aspx", m_Popup, row.Append(("Transfer", "Transfer")).ToArray());
    private static (string, string) Row(string value) => ("grdDelinquencyTransfer", value);

    [Fact]
    public async Task OpensPopupForAccountDelinquency()
    {
        string popup = await Open(1);
        Assert.Matches("<title>\\s*Delinquency Transfer\\s*</title>", popup);
        Assert.Equal("Dunning", Type(popup));
        Assert.Equal(new[] { "DUN|S2|2", "LIEN|S1|4", "LIEN|S5|5" }, Rows(popup));
    }

    [Fact]
    public async Task DelinquencyTypeFollowsBillTypeThenLiens()
    {
        Assert.Equal("Lien", Type(await Open(2)));
        Assert.Equal("Dunning", Type(await Open(3)));
        Assert.Equal("Collections", Type(await Open(4)));
    }

    [Fact]
    public async Task GridLeavesOutOwnSchemeAndSchemesWithoutMilestones()
    {
        Assert.Equal(new[] { "DUN|S1|1", "DUN|S2|2", "LIEN|S1|4" }, Rows(await Open(3)));
    }

    [Fact]
    public async Task UnknownKeyShowsLoadFailure()
    {
        string popup = await Open(999);
        Assert.Contains("Object failed to load in InitialLoad.", popup);
        Assert.Empty(Rows(popup));
    }

    [Fact]
    public async Task TransfersAccountToSelectedScheme()
    {
        Assert.Equal(new[] { "DUN|S1|1", "DUN|S2|2", "LIEN|S1|4" }, Rows(await Open(5)));
        Assert.Contains("getElementById('wxModal').remove()", await Transfer(Row("DUN|S2|2")));
        // Account 5 moved to DUN S2: that row drops out, and LIEN S5, the scheme it left, now
        // shows.
        Assert.Equal(new[] { "DUN|S1|1", "LIEN|S1|4", "LIEN|S5|5" }, Rows(await Open(5)));
    }

    [Fact]
    public async Task NoRowSelectedShowsMessageBesideGrid()
    {
        await Open(1);
        string page = await Transfer();
        Assert.Contains("getElementById(\"grdDelinquencyTransfer\").insertAdjacentText('afterend',\"Select a scheme", page);
        Assert.DoesNotContain("wxModal", page);
    }

    [Fact]
    public async Task SchemeCodeInTwoGroupsTransfersToSelectedGroup()
    {
        await Open(6);
        await Transfer(Row("LIEN|S1|4"));
        // S1 exists in both groups; after the move to LIEN S1 that row is hidden while DUN S1
        // still shows, and the reverse holds after the next transfer.
        Assert.Equal(new[] { "DUN|S1|1", "DUN|S2|2", "LIEN|S5|5" }, Rows(await Open(6)));
        await Transfer(Row("DUN|S1|1"));
        Assert.Equal(new[] { "DUN|S2|2", "LIEN|S1|4", "LIEN|S5|5" }, Rows(await Open(6)));
    }

    [Fact]
    public async Task RefusedTransferShowsDescription()
    {
        await Open(1);
        // DUN S9 is posted although the grid did not offer it; the server still tries it, and the
        // refusal text from DelinquencyTransfer comes back in an alert.
        string page = await Transfer(Row("DUN|S9|9"));
        Assert.Contains("alert(\"Scheme S9 of group DUN has no milestone to transfer to.", page);
        Assert.DoesNotContain("wxModal", page);
    }
}
