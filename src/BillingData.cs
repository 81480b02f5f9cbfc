using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Welririx.Core;

namespace Welririx.Billing.Utility
{
    /// <summary>
    /// The billing data file, App_Data/Billing.xml at the application root.
    /// </summary>
    public static class BillingData
    {
        private static string FilePath => Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "Billing.xml");

        public static DataSet Load()
        {
            DataSet objData = new DataSet();
            objData.ReadXml(FilePath);
            return objData;
        }

        public static void Save(DataSet p_objData) => p_objData.WriteXml(FilePath);

        // UP: Find
        // DN: The Row Of The Table Whose Key Column Holds The Key; Null When None Does.
        //
        public static DataRow Find(DataSet p_objData, string p_strTable, object p_objKey) =>
            p_objData.Tables[p_strTable].Rows.Cast<DataRow>().FirstOrDefault(r => Converter.CastToString(r["Key"]) == Converter.CastToString(p_objKey));
    }
}
