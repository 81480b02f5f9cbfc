/*
 * Builds a setup's object tree from Billing.xml rows by following the Setup_Group, Group_Scheme
 * and Scheme_Milestone relations down from the setup row. Each group, scheme and milestone object
 * keeps a link to its parent, and every list follows child-row order. LoadByKey reads the file
 * itself, while Load takes a row from a data set that is already read, as AccountDelinquency does.
 */
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Billing.Business;
using Welririx.Billing.Utility;

namespace Welririx.Billing
{
    /// <summary>
    /// A delinquency setup with its groups, schemes and milestones, as held in Billing.xml.
    /// </summary>
    public class DelinquencySetup : IDelinquencySetup
    {
        public int DelinquencySetupKey { get; set; }
        /// <summary>
        /// Get-only: Load refills this same list in place.
        /// </summary>
        public List<IDelinquencyGroup> DelinquencyGroups { get; } = new List<IDelinquencyGroup>();

        // UP: Load By Key
        // DN: Builds The Groups, Schemes And Milestones Of The Setup.
        // RT: Result Object (Success / Fail)
        //
        public Result LoadByKey() => Load(BillingData.Find(BillingData.Load(), "Setup", DelinquencySetupKey));

        // DN: Builds The Setup From Its Row Of An Already Read Data Set.
        internal Result Load(DataRow objSetup)
        {
            // Clearing first keeps a second load from doubling the groups, and it leaves the list
            // empty when the row is missing.
            DelinquencyGroups.Clear();
            if (objSetup == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "Delinquency setup " + DelinquencySetupKey + " not found.");
            }
            foreach (DataRow objGroupRow in objSetup.GetChildRows("Setup_Group"))
            {
                // Groups carry no key, only their Code, so callers tell them apart by code.
                DelinquencyGroup objGroup = new DelinquencyGroup { Code = (string)objGroupRow["Code"], DelinquencySetup = this };
                foreach (DataRow objSchemeRow in objGroupRow.GetChildRows("Group_Scheme"))
                {
                    DelinquencyScheme objScheme = new DelinquencyScheme { SchemeKey = Converter.CastToInt(objSchemeRow["Key"]), Code = (string)objSchemeRow["Code"], Group = objGroup };
                    foreach (DataRow objMilestoneRow in objSchemeRow.GetChildRows("Scheme_Milestone"))
                    {
                        // Milestones keep their row order, so index 0 is the one
                        // DelinquencyTransfer moves an account to.
                        objScheme.DelinquencyMilestones.Add(new DelinquencyMilestone { MilestoneKey = Converter.CastToInt(objMilestoneRow["Key"]), Scheme = objScheme });
                    }
                    objGroup.DelinquencySchemes.Add(objScheme);
                }
                DelinquencyGroups.Add(objGroup);
            }
            return Result.Success;
        }
    }

    public class DelinquencyGroup : IDelinquencyGroup
    {
        public string Code { get; set; }
        public IDelinquencySetup DelinquencySetup { get; set; }
        public List<IDelinquencyScheme> DelinquencySchemes { get; } = new List<IDelinquencyScheme>();
    }

    public class DelinquencyScheme : IDelinquencyScheme
    {
        public int SchemeKey { get; set; }
        public string Code { get; set; }
        public IDelinquencyGroup Group { get; set; }
        public List<DelinquencyMilestone> DelinquencyMilestones { get; } = new List<DelinquencyMilestone>();
    }

    public class DelinquencyMilestone
    {
        public int MilestoneKey { get; set; }
        public IDelinquencyScheme Scheme { get; set; }
    }
}
