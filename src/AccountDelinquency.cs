/*
 * Loads one account's delinquency from the billing data and moves it to another scheme. LoadByKey
 * climbs the data relations from the account's milestone row up to its setup row, builds that
 * setup's tree and takes the current milestone from it. DelinquencyTransfer searches only that
 * setup, so LoadByKey must succeed first; it then stores the new milestone key in the account row
 * and saves the file.
 */
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Billing.Business;
using Welririx.Billing.Utility;

namespace Welririx.Billing
{
    /// <summary>
    /// An account's delinquency: where it stands in its setup's schemes.
    /// </summary>
    public class AccountDelinquency : IAccountDelinquency
    {
        public int AccountDelinquencyKey { get; set; }
        public BillType BillType { get; private set; }
        public Lien AddressLien { get; private set; }
        public Lien ParcelLien { get; private set; }
        public DelinquencyMilestone Milestone { get; private set; }
        /// <summary>
        /// Set only by LoadByKey; while it is null, DelinquencyTransfer finds no scheme and returns
        /// its error.
        /// </summary>
        private DelinquencySetup m_objSetup;

        // UP: Load By Key
        // DN: Loads The Account Delinquency And The Setup That Owns Its Milestone.
        // RT: Result Object (Success / Fail)
        //
        public Result LoadByKey()
        {
            DataSet objData = BillingData.Load();
            DataRow objRow = BillingData.Find(objData, "Account", AccountDelinquencyKey);
            // A missing account row becomes a null milestone, so the one check covers both an
            // unknown account key and a milestone key with no Milestone row.
            DataRow objMilestone = objRow == null ? null : BillingData.Find(objData, "Milestone", objRow["Milestone"]);
            if (objMilestone == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "Account delinquency " + AccountDelinquencyKey + " not found.");
            }
            BillType = new BillType { BillTypeKey = Converter.CastToInt(objRow["BillType"]) };
            AddressLien = new Lien { LienKey = Converter.CastToInt(objRow["AddressLien"]) };
            ParcelLien = new Lien { LienKey = Converter.CastToInt(objRow["ParcelLien"]) };
            // Milestone, scheme and group rows each link to their parent through these relations,
            // so three steps reach the setup row.
            DataRow objSetup = objMilestone.GetParentRow("Scheme_Milestone").GetParentRow("Group_Scheme").GetParentRow("Setup_Group");
            m_objSetup = new DelinquencySetup { DelinquencySetupKey = Converter.CastToInt(objSetup["Key"]) };
            Result ret = m_objSetup.Load(objSetup);
            // Taking the milestone from the built tree, rather than making a new object, keeps its
            // Scheme and Group links pointing into m_objSetup.
            Milestone = m_objSetup.DelinquencyGroups.SelectMany(g => g.DelinquencySchemes).SelectMany(s => s.DelinquencyMilestones)
                .First(m => m.MilestoneKey == Converter.CastToInt(objMilestone["Key"]));
            return ret;
        }

        // UP: Delinquency Transfer
        // DN: Moves The Account To The First Milestone Of The Group's Scheme And Saves.
        // RT: Result Object (Success / Fail)
        //
        public Result DelinquencyTransfer(string p_strGroupCode, string p_strSchemeCode)
        {
            // The group is matched before the scheme code: with group LIEN and scheme S1, LIEN's
            // S1 is chosen even if DUN also has an S1.
            IDelinquencyScheme objScheme = m_objSetup?.DelinquencyGroups.Where(g => g.Code == p_strGroupCode).SelectMany(g => g.DelinquencySchemes)
                .FirstOrDefault(s => s.Code == p_strSchemeCode);
            if (objScheme == null || objScheme.DelinquencyMilestones.Count == 0)
            {
                return new Result(this, 1, ResultSeverity.Error, "Scheme " + p_strSchemeCode + " of group " + p_strGroupCode + " has no milestone to transfer to.");
            }
            Milestone = objScheme.DelinquencyMilestones[0];
            DataSet objData = BillingData.Load();
            BillingData.Find(objData, "Account", AccountDelinquencyKey)["Milestone"] = Milestone.MilestoneKey.ToString();
            BillingData.Save(objData);
            return Result.Success;
        }
    }

    public class BillType
    {
        public int BillTypeKey { get; set; }
    }

    public class Lien
    {
        public int LienKey { get; set; }
    }
}
