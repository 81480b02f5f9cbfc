<%@ Page Language="C#" Inherits="Welririx.Billing.DelinquencyTransferPopup" %>
<%@ Register TagPrefix="w" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head runat="server"></head>
<body>
  <form runat="server">
    <p>Delinquency type <w:EditBox ID="ebDelinquencyType" runat="server" ReadOnly="true" /></p>
    <w:Grid ID="grdDelinquencyTransfer" runat="server" />
    <p><asp:Button ID="Transfer" runat="server" Text="Transfer" /></p>
  </form>
</body>
</html>
