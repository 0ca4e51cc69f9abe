using System.Configuration;
using System.Data.SqlClient;

namespace DALTATOWeb.Helper
{
    /// <summary>
    /// Settings of the branch the application works on: its database, the payroll database,
    /// whether its dates are Hijri, and its ConfigParameter values. The host sets them; the
    /// branch database defaults to the DefaultConnection connection string of the config file.
    /// </summary>
    public static class AppBranchProperties
    {
        private static string _branchAppConnection;

        public static string BranchAppConnection
        {
            get { return _branchAppConnection ?? ConfigurationManager.ConnectionStrings["DefaultConnection"]?.ConnectionString; }
            set { _branchAppConnection = value; }
        }

        public static string PayrollAppConnection { get; set; }

        public static bool IsHijri { get; set; }

        /// <summary>
        /// Reads one setting from the branch's ConfigParameter table; null when the key is missing.
        /// </summary>
        public static BranchConfigParameter GetConfigParameter(string configKey)
        {
            using (var connection = new SqlConnection(BranchAppConnection))
            using (var command = new SqlCommand("SELECT ConfigKey, ConfigValue FROM ConfigParameter WHERE ConfigKey = @ConfigKey", connection))
            {
                command.Parameters.AddWithValue("@ConfigKey", configKey);
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    return new BranchConfigParameter
                    {
                        ConfigKey = reader.GetString(0),
                        ConfigValue = reader.IsDBNull(1) ? null : reader.GetValue(1).ToString()
                    };
                }
            }
        }
    }

    public class BranchConfigParameter
    {
        public string ConfigKey { get; set; }
        public string ConfigValue { get; set; }
    }
}
