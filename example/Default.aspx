<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Import Namespace="Welririx.Core" %>
<%@ Import Namespace="Welririx.Billing" %>
<script runat="server">
    // The host's part: open the popup for the account delinquency key typed in.
    void OnOpen(object sender, EventArgs e)
    {
        new DelinquencyTransferApplet().InitView(Converter.CastToInt(Key.Text));
    }
</script>
<html>
<body>
  <form runat="server">
    Account delinquency key <asp:TextBox ID="Key" runat="server" />
    <asp:Button ID="Open" runat="server" Text="Delinquency Transfer" OnClick="OnOpen" />
  </form>
</body>
</html>
