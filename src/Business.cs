/*
 * Contracts for the delinquency hierarchy: a setup holds groups, a group holds schemes and a
 * scheme holds milestones, and each group and scheme links back to its parent. An account
 * delinquency points at one milestone and transfers by group code plus scheme code, because a
 * scheme code alone may repeat across groups.
 */
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.Billing.Business
{
    public interface IAccountDelinquency
    {
        int AccountDelinquencyKey { get; set; }
        BillType BillType { get; }
        Lien AddressLien { get; }
        Lien ParcelLien { get; }
        DelinquencyMilestone Milestone { get; }
        Result LoadByKey();
        Result DelinquencyTransfer(string p_strGroupCode, string p_strSchemeCode);
    }

    public interface IDelinquencySetup
    {
        int DelinquencySetupKey { get; set; }
        List<IDelinquencyGroup> DelinquencyGroups { get; }
        Result LoadByKey();
    }

    public interface IDelinquencyGroup
    {
        string Code { get; }
        IDelinquencySetup DelinquencySetup { get; }
        List<IDelinquencyScheme> DelinquencySchemes { get; }
    }

    public interface IDelinquencyScheme
    {
        int SchemeKey { get; }
        string Code { get; }
        IDelinquencyGroup Group { get; }
        List<DelinquencyMilestone> DelinquencyMilestones { get; }
    }
}
