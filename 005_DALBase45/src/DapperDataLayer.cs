/*
 * Runs SQL text against SQL Server through Dapper and ADO.NET, returning typed lists, dynamic
 * rows, a scalar, an affected-row count or a filled DataTable. Each method creates its own
 * SqlConnection from the caller's connection string and disposes it before returning, so calls
 * share no connection state and need no order. Parameters come as a name-to-value dictionary. Any
 * exception is caught and thrown again to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;

namespace DAL.Base45
{
    public static class DapperDataLayer
    {
        /// <summary>
        /// Dapper maps each row to T by column name, and ToList materializes every row while the
        /// connection is still open.
        /// </summary>
        public static List<T> Query<T>(string connectionString, string script, IDictionary<string, object> parametersObjects = null)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connectionString))
                {
                    return db.Query<T>(script, parametersObjects).ToList();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Each returned row is a dynamic object whose members are the result's column names.
        /// </summary>
        public static IEnumerable<dynamic> Query(string connectionString, string script, IDictionary<string, object> parametersObjects = null)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connectionString))
                {
                    return db.Query(script, parametersObjects);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the first column of the first row, converted to T.
        /// </summary>
        public static T ExecuteScalar<T>(string connectionString, string script, IDictionary<string, object> parametersObjects = null)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connectionString))
                {
                    return db.ExecuteScalar<T>(script, parametersObjects);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The result is the number of rows the server reports as affected.
        /// </summary>
        public static int Execute(string connectionString, string script)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connectionString))
                {
                    return db.Execute(script);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static int Execute(string connectionString, string script, IDictionary<string, object> parametersObjects)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connectionString))
                {
                    return db.Execute(script, parametersObjects);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// commandTimeout is in seconds; passing null leaves the command's default timeout in
        /// place.
        /// </summary>
        public static int ExecuteWithCommandTimeout(string connectionString, string script, int? commandTimeout = null)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connectionString))
                {
                    return db.Execute(script, commandTimeout: commandTimeout);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static DataTable QueryDataTable(string connectionString, string script, IDictionary<string, object> parametersObjects = null)
        {
            try
            {
                var dataTable = new DataTable();
                using (SqlConnection cnx = new SqlConnection(connectionString))
                {

                    // The command becomes the adapter's SelectCommand, which is where parameters
                    // are added below.
                    var sda = new SqlDataAdapter(new SqlCommand(script, cnx));

                    // A null or empty dictionary skips binding; keys are given without "@", so key
                    // "Id" with value 5 binds as @Id = 5.
                    if (parametersObjects?.Any() == true)
                        sda.SelectCommand.Parameters.AddRange(parametersObjects.Select(p => new SqlParameter("@" + p.Key, p.Value)).ToArray());

                    cnx.Open();
                    // Fill adds columns from the result schema and loads every returned row into
                    // dataTable.
                    sda.Fill(dataTable);
                    cnx.Close();
                    return dataTable;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
