/*
 * Declares the delinquency transfer popup page as a subclass of Welririx.UI.Web.Controls.Page that
 * adds no behavior of its own.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Core;
using Welririx.User;
using Welririx.Utility;

using Welririx.Billing;
using Welririx.Billing.Business;

namespace Welririx.Billing
{
	/// <summary>
	/// Page that hosts the delinquency transfer popup controls.
	/// </summary>
	public class DelinquencyTransferPopup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Empty handler, so loading this page runs nothing beyond what the base page does.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
