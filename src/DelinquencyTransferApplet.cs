#region

using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Core;
using Welririx.User;
using Welririx.Billing;

using System.Data;
using System.Collections.Generic;
using Welririx.Core.Business;
using Welririx.Billing.Business;
using Welririx.Billing.Utility;


#endregion

namespace Welririx.Billing
{
    /// <summary>
    /// Implementation class for applet DelinquencyTransferApplet.
    /// </summary>
    public class DelinquencyTransferApplet : ChildVisualApplet
    {
        
        private const string m_sProductFamily = "Billing";
        private string m_SVAccountDelinquencyKey = "AccountDelinquencyKey";
        private string m_SVCurrentSchemeKey = "CurrentSchemeKey";

        // COMPONENT MONIKERS
        private const string m_AccountDelinquencyMoniker = "Welririx.Billing.AccountDelinquency";
        private const string m_AccountDelinquency = "AccountDelinquency";

        private const string m_DelinquencySetupMoniker = "Welririx.Billing.DelinquencySetup";
        private const string m_DelinquencySetup = "DelinquencySetup";

        // Define a constant string that contains the page that this class
        // will use to find its controls.
        protected override string PageUrl
        {
            // This Get function will attach the name of the page that holds the controls
            // to the path where the applet was located.  This sets the location of the page
            // to load when initializing the controls.
            get { return base.PagePath + "/DelinquencyTransferPopup.aspx"; }
        }

        // UP: Control Cleanup
        // DN: This Should Clear Any Persisted State Values When Clean Up Is Required
        //
        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first, then this applet's own keys are cleared so a later
            // popup does not pick up the previous account or scheme.
            base.CleanUpStateSettings();
            ClearStateValue(m_SVCurrentSchemeKey);
            ClearStateValue(m_SVAccountDelinquencyKey);
        }

        // UP: Initialize View
        // DN: Initializes The Delinquency Transfer Popup View.
        // RT: Result Object (Success / Fail)
        //
        public Result InitView(int p_nAcctDelinquencyKey)
        {
            // Setup the default results (successful)
            Result ret = Result.Success;

            // Open a modal popup window.
            ret += OpenModalWindow(PageUrl, 700, 636, "Delinquency Transfer");

            // The key is saved after the window is opened. InitialLoad reads it back when the
            // popup page loads.
            SaveStateValue(m_SVAccountDelinquencyKey, p_nAcctDelinquencyKey);

            return ret;
        }

        // UP: Set Default Values
        // DN: Creates the new Component Objects And Adds Them To List.
        // RT: Result Object (Success / Fail)
        //
        protected override Result SetDefaultValues()
        {
            // Setup the default results (successful)
            Result ret = Result.Success;

            // Call the base classes set default values method
            ret += base.SetDefaultValues();

            // Verify success
            if (ret.IsSuccess)
            {
                // Add the AccountDelinquency and DelinquencySetup components into the CompList.
                // They can be accessed in the future using the "GetByID" method of the CompList.
                CompList.Add(NewComponent(m_AccountDelinquencyMoniker, CurrentUser), m_AccountDelinquency);
                // These IDs are how InitialLoad, PopulateDelinquencyTransferGrid and
                // OnClickTransfer find the components later, so they must stay the same.
                CompList.Add(NewComponent(m_DelinquencySetupMoniker, CurrentUser), m_DelinquencySetup);
            }

            return ret;
        }

        // UP: Initial Load
        // DN: This Will Set Any Persisted State Values Required For This Applet.
        // RT: Result Object (Success / Fail)
        //
        protected override Result InitialLoad()
        {
            // Setup the default results (successful)
            Result ret = Result.Success;

            // Perform the initial load of the base class
            ret += base.InitialLoad();

            // Verify success
            if (ret.IsSuccess)
            {
                // Set tab title.
                ret += SetViewTabTitle(ServerApplication.Strings.LoadLocalString("DelinquencyTransfer", this));

                // Get AccountDelinquency object from CompList.
                IAccountDelinquency objAccountDelinquency = CompList.GetByID(m_AccountDelinquency) as IAccountDelinquency;
                if (objAccountDelinquency != null)
                {
                    // Set the delinquency key value and call load.
                    if (GetStateValue(m_SVAccountDelinquencyKey) != null)
                    {
                        // The key is cast only when the state value exists. If it is missing,
                        // LoadByKey runs with whatever key the component already holds.
                        objAccountDelinquency.AccountDelinquencyKey = Converter.CastToInt(GetStateValue(m_SVAccountDelinquencyKey));
                    }
                    ret += objAccountDelinquency.LoadByKey();

                    // Verify success
                    if (ret.IsSuccess)
                    {

                        // Setup the current delinquency type field.
                        // Labeling of EditBox used for display is based on relations.  1-Dunning, 2-Lien, 3-Collection.
                        EditBox ebDelinquencyType = FindControl("ebDelinquencyType") as EditBox;
                        if (ebDelinquencyType != null)
                        {
                            // The checks are ordered. A bill type key above 1 always shows
                            // Dunning, even when a lien key is also above 1. Collections is the
                            // fallback when neither the bill type key nor a lien key is above 1.
                            if (objAccountDelinquency.BillType.BillTypeKey > 1)
                            {
                                ebDelinquencyType.Text = "Dunning";
                            }
                            else if (objAccountDelinquency.AddressLien.LienKey > 1 || objAccountDelinquency.ParcelLien.LienKey > 1)
                            {
                                ebDelinquencyType.Text = "Lien";
                            }
                            else
                            {
                                ebDelinquencyType.Text = "Collections";
                            }
                        }

                        // Setup the current scheme key to be used by the PopulateDelinquencyTransferGrid method.
                        SaveStateValue(m_SVCurrentSchemeKey, objAccountDelinquency.Milestone.Scheme.SchemeKey);
                        
                        // Get DelinquencySetup object from CompList.
                        IDelinquencySetup objDelinquencySetup = CompList.GetByID(m_DelinquencySetup) as IDelinquencySetup;
                        if (objDelinquencySetup != null)
                        {
                            // Set the delinquency setup key value.
                            objDelinquencySetup.DelinquencySetupKey = objAccountDelinquency.Milestone.Scheme.Group.DelinquencySetup.DelinquencySetupKey;

                            // Load the delinquency setup.
                            ret += objDelinquencySetup.LoadByKey();

                            // The grid is filled only after the setup loads, because it walks the
                            // setup's groups and schemes.
                            if (ret.IsSuccess)
                            {
                                // Populate the DelinquencyTransfer data grid.
                                ret += PopulateDelinquencyTransferGrid();
                            }
                        }
                        else
                        {
                            ret += new Result(this, ResultCodesApplet.NULLComponentInCompList, ResultSeverity.Error,
                                "DelinquencySetup Object failed to load from Complist in InitialLoad.");
                        }
                    }
                    else
                    {
                        // Warn and exit.
                        ret += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                            "Object failed to load in InitialLoad.");
                    }
                }
                else
                {
                    ret += new Result(this, ResultCodesApplet.NULLComponentInCompList, ResultSeverity.Error,
                                        "AccountDelinquency Object failed to load from Complist in InitialLoad.");
                }
            }
            else
            {
                // Warn and exit.
                ret += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Initial Load failed.");
            }

            return ret;
        }

        public Result PopulateDelinquencyTransferGrid()
        {
            // Setup the default results (successful)
            Result ret = Result.Success;

            // Create a datatable to hold the information to populate the grid.
            try
            {
                // The columns are always added, so the grid gets the same three-column shape even
                // when no rows qualify.
                DataTable objDataTable = new DataTable();
                if (objDataTable != null)
                {
                    // Create columns in datatable.
                    objDataTable.Columns.Add(new DataColumn("gcGroupCode", typeof(string)));
                    objDataTable.Columns.Add(new DataColumn("gcSchemeCode", typeof(string)));
                    // Column order matters. OnClickTransfer reads cells 0 and 1 as the group code
                    // and scheme code and passes them to DelinquencyTransfer.
                    objDataTable.Columns.Add(new DataColumn("gcSchemeKey", typeof(int)));
                }

                // Get DelinquencySetup object from CompList.
                IDelinquencySetup objDelinquencySetup = CompList.GetByID(m_DelinquencySetup) as IDelinquencySetup;
                // If there is no current scheme key in state, the table stays empty rather than
                // listing every scheme.
                if (objDelinquencySetup != null && GetStateValue(m_SVCurrentSchemeKey) != null)
                {
                    int nCurrentSchemeKey = Converter.CastToInt(GetStateValue(m_SVCurrentSchemeKey));

                    // Loop through all delinquency schemes while comparing to the current scheme.  Fill datatable as needed.
                    foreach (IDelinquencyGroup objDelinquencyGroup in objDelinquencySetup.DelinquencyGroups)
                    {
                        foreach (IDelinquencyScheme objDelinquencyScheme in objDelinquencyGroup.DelinquencySchemes)
                        {
                            // The current scheme is left out so the account cannot be transferred
                            // onto itself. Schemes with no milestones are left out because there
                            // is no milestone to move the account to. For example, three schemes
                            // with keys 4, 5 and 6, where 5 is current and 6 has no milestones,
                            // give a single row for 4.
                            if (nCurrentSchemeKey != objDelinquencyScheme.SchemeKey && objDelinquencyScheme.DelinquencyMilestones.Count > 0)
                            {
                                // Values are given in column order: group code, scheme code,
                                // scheme key.
                                objDataTable.Rows.Add(objDelinquencyGroup.Code, objDelinquencyScheme.Code, objDelinquencyScheme.SchemeKey);
                            }
                        }
                    }
                }

                // Setup the grid.
                Grid grdDelinquencyTransfer = (Grid)FindControl("grdDelinquencyTransfer");
                if (grdDelinquencyTransfer != null)
                {
                    ret += grdDelinquencyTransfer.AddData(objDataTable);
                }
            }
            catch (Exception ex)
            {
                ret += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Failed to create datatable in SetDelinquencyGrid().", ex);
            }

            return ret;
        }

        /// <summary>
        /// Transfers the account to the scheme in the first selected grid row, then closes the
        /// popup on success. If there is no component or grid state, nothing happens and the result
        /// stays successful.
        /// </summary>
        public Result OnClickTransfer()
        {
            // Setup the default results (successful)
            Result ret = Result.Success;

            // Get AccountDelinquency object from CompList.
            IAccountDelinquency objAccountDelinquency = CompList.GetByID(m_AccountDelinquency) as IAccountDelinquency;
            if (objAccountDelinquency != null)
            {
                // Get the grid state control.
                GridState grdTransfers = GetControlValueContaining("grdDelinquencyTransfer") as GridState;
                if (grdTransfers != null)
                {
                    // Grab the first selected row only.
                    if (grdTransfers.SelectedRows.Count > 0)
                    {
                        // Only the first selected row is used; any other selections are ignored.
                        GridState.GridRow objGridRow = grdTransfers.SelectedRows[0];

                        // Call business layer to perform transfer.
                        ret += objAccountDelinquency.DelinquencyTransfer(Converter.CastToString(objGridRow.Cells[0].Value), Converter.CastToString(objGridRow.Cells[1].Value));

                        // Verify success
                        if (ret.IsSuccess)
                        {
                            // Close (hide) this modal window.
                            ret += CloseModalView();
                        }
                        else
                        {
                            // Warn and exit.
                            ret += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                "Failed to perform delinquency transfer in OnClickTransfer. " + ret.Description);
                        }
                    }
                    else
                    {
                        // With no row selected, a validation message is attached to the grid and
                        // the window stays open.
                        ret += DisplayMessage("NoRowSelected", "grdDelinquencyTransfer");
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Shows a localized message. When the control ID equals the default string it opens a
        /// message box; otherwise it attaches the message as validation text on that control.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result ret = Result.Success;

            // Get the message to display.
            string strMessage = p_strMsgID;
            ret += ServerApplication.Strings.LoadLocalString(ref strMessage, this, p_strMsgID);

            // Verify success.
            if (ret.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    ret += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.Information);
                }
                else
                {
                    // The decorated name is used so the command reaches the control's rendered
                    // client name.
                    ret += Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_strControlID), strMessage));
                }

                // Checkpoint.
                if (!ret.IsSuccess)
                {
                    ret += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Display Message failed in DisplayMessage().");
                }
            }
            else
            {
                ret += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                "Unable to read resource file in DisplayMessage().");
            }

            return ret;
        }


        /// <summary>
        /// List of type of Delinquency Process Types 
        /// </summary>
        public enum DQProcessType
        {
            /// <summary>
            /// These values do not follow the 1-Dunning, 2-Lien, 3-Collection order given in
            /// InitialLoad.
            /// </summary>
            Collections = 1,
            Dunning = 2,
            Line = 3
        }



        #region Custom Error Codes

        /// <summary>
        /// Error codes attached to Results raised by this applet.
        /// </summary>
        public struct ResultCodesApplet
        {
            //UP:               Incomplist Error Code
            //DN:               This error code is returned whenever a component was not added Complist.
            public const long NULLComponentInCompList = 0;

            //UP:               Failed Operation Error Code
            //DN:               This error code is returned whenever an operation fails.
            public const long FAILEDOperation = 1;
        }

        #endregion
    }
}
