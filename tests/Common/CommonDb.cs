using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Dapper;
using DALTATOWeb.Helper;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Base of the BLL.Common tests: the replacement's connection string, also as the config
    /// file's DefaultConnection and the branch connection (the payroll and client databases are
    /// this one), and helpers to run SQL and make images. Seed rows: tests/data/01_common.sql.
    /// </summary>
    [Collection("db")]
    public abstract class CommonDb
    {
        protected readonly string Cs;

        protected CommonDb(SqlServerFixture db)
        {
            Cs = db.ConnectionString;
            SetDefaultConnection(Cs);
            AppBranchProperties.BranchAppConnection = Cs;
            AppBranchProperties.PayrollAppConnection = Cs;
        }

        /// <summary>Runs SQL with parameters; returns the first column of the first row, if any.</summary>
        protected T Sql<T>(string sql, object args = null)
        {
            using (var db = new SqlConnection(Cs))
                return db.ExecuteScalar<T>(sql, args);
        }

        protected void Sql(string sql, object args = null) => Sql<object>(sql, args);

        protected List<T> Rows<T>(string sql, object args = null)
        {
            using (var db = new SqlConnection(Cs))
                return db.Query<T>(sql, args).ToList();
        }

        protected void Config(string key, string value) =>
            Sql("DELETE FROM ConfigParameter WHERE ConfigKey = @key; INSERT INTO ConfigParameter (ConfigKey, ConfigValue) VALUES (@key, @value)", new { key, value });

        /// <summary>A small PNG (w x h, one colour) as a data URL, as signatures and photos are stored.</summary>
        protected static string PngDataUrl(int w = 20, int h = 10)
        {
            using (var bmp = new Bitmap(w, h))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.Navy);
                bmp.Save(ms, ImageFormat.Png);
                return "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
            }
        }

        protected static Size ImageSize(byte[] data)
        {
            using (var img = Image.FromStream(new MemoryStream(data)))
                return img.Size;
        }

        /// <summary>
        /// Runs a job that empties whole tables, then puts the tables' rows back, so the other
        /// tests' seed rows survive it. Returns the row counts the tables had after the job.
        /// </summary>
        protected Dictionary<string, int> Preserving(string[] tables, Action job)
        {
            foreach (var t in tables)
                Sql($"DROP TABLE IF EXISTS zz_{t}; CREATE TABLE zz_{t} AS SELECT * FROM {t}");
            var after = new Dictionary<string, int>();
            try
            {
                job();
            }
            finally
            {
                foreach (var t in tables)
                {
                    after[t] = Sql<int>($"SELECT COUNT(*) FROM {t}");
                    Sql($"DELETE FROM {t}; INSERT INTO {t} SELECT * FROM zz_{t}; DROP TABLE zz_{t}");
                }
            }
            return after;
        }

        static readonly object Gate = new object();

        /// <summary>Puts the connection string into the config file's connection strings as DefaultConnection.</summary>
        static void SetDefaultConnection(string cs)
        {
            lock (Gate)
            {
                var all = ConfigurationManager.ConnectionStrings;
                if (all["DefaultConnection"]?.ConnectionString == cs)
                    return;
                var readOnly = typeof(ConfigurationElement).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .First(f => f.FieldType == typeof(bool) && f.Name.ToLowerInvariant().Contains("readonly"));
                readOnly.SetValue(all, false);
                all.Remove("DefaultConnection");
                all.Add(new ConnectionStringSettings("DefaultConnection", cs, "System.Data.SqlClient"));
            }
        }
    }
}
