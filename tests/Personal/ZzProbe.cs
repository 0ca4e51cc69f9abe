using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    [Collection("db")]
    public class ZzProbe
    {
        readonly string cs;
        public ZzProbe(SqlServerFixture db) { cs = db.ConnectionString; }

        static object Arg(Type t)
        {
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (u == typeof(string)) return "3000";
            if (u == typeof(byte)) return (byte)30; if (u == typeof(int) || u == typeof(long) || u == typeof(short)) return Convert.ChangeType(30002, u);
            if (u == typeof(double) || u == typeof(decimal)) return Convert.ChangeType(1, u);
            if (u == typeof(bool)) return false;
            if (u == typeof(DateTime)) return new DateTime(2024, 3, 5);
            if (u.IsEnum) return Enum.GetValues(u).GetValue(0);
            if (u.IsArray) return Array.CreateInstance(u.GetElementType(), 0);
            if (u.IsGenericType && u.GetGenericTypeDefinition() == typeof(List<>)) { var l = (System.Collections.IList)Activator.CreateInstance(u); var e = u.GetGenericArguments()[0]; if (e == typeof(string)) l.Add("3000"); else if (e == typeof(int)) l.Add(30002); else if (e == typeof(int?)) l.Add((int?)30002); else if (e == typeof(byte?)) l.Add((byte?)30); else if (e == typeof(byte)) l.Add((byte)30); return l; }
            if (u.IsInterface || u.IsAbstract) return null;
            try { return Activator.CreateInstance(u); } catch { return null; }
        }

        [Fact]
        public void Probe()
        {
            if (Environment.GetEnvironmentVariable("PROBE") == null) return;
            var filter = Environment.GetEnvironmentVariable("PROBE");
            var asm = typeof(BLL.Personal.EmployeeRepository).Assembly;
            var sb = new System.Text.StringBuilder();
            foreach (var type in asm.GetTypes().Where(t => t.IsPublic && t.Name.Contains("Reposit") ))
                foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).OrderBy(x => x.Name))
                {
                    if (filter != "*" && !(type.Name + "." + m.Name).Contains(filter)) continue;
                    if (m.Name == "Dispose" || m.IsSpecialName || m.ContainsGenericParameters) continue;
                    string res;
                    try
                    {
                        var repo = Activator.CreateInstance(type, cs, Models.Base.Languages.English);
                        var r = m.Invoke(repo, m.GetParameters().Select(p => Arg(p.ParameterType)).ToArray());
                        res = "OK " + (r is System.Collections.ICollection c ? "count=" + c.Count : r?.ToString());
                    }
                    catch (TargetInvocationException e)
                    {
                        var x = e.InnerException; while (x.InnerException != null) x = x.InnerException;
                        res = "ERR " + x.GetType().Name + ": " + (Environment.GetEnvironmentVariable("FULL") != null ? x.Message : x.Message.Split((char)10)[0]);
                    }
                    catch (Exception e) { res = "ERR0 " + e.Message; }
                    sb.AppendLine(type.Name + "." + m.Name + "(" + string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name)) + ") " + res);
                }
            File.WriteAllText("/tmp/probe.txt", sb.ToString());
        }
    }
}
namespace Tests.Personal
{
    [Collection("db")]
    public class ZzGen
    {
        readonly string cs;
        public ZzGen(SqlServerFixture db) { cs = db.ConnectionString; }
        static string SqlType(Type t)
        {
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (u == typeof(string)) return "nvarchar(200)";
            if (u == typeof(int)) return "int"; if (u == typeof(long)) return "bigint"; if (u == typeof(short)) return "smallint";
            if (u == typeof(byte)) return "tinyint"; if (u == typeof(bool)) return "bit"; if (u == typeof(DateTime)) return "datetime";
            if (u == typeof(double)) return "float"; if (u == typeof(decimal)) return "decimal(18, 2)"; if (u == typeof(Guid)) return "uniqueidentifier";
            if (u == typeof(byte[])) return "varbinary(max)"; if (u == typeof(TimeSpan)) return "time";
            return null;
        }
        [Fact]
        public void Gen()
        {
            if (Environment.GetEnvironmentVariable("GEN") == null) return;
            var sets = Environment.GetEnvironmentVariable("GEN").Split(',');
            var sb = new System.Text.StringBuilder();
            using (var db = new System.Data.SqlClient.SqlConnection(cs))
            foreach (var ctx in new[] { typeof(DAL.Personal.PersonalEntities), typeof(DAL.Common.CommonEntities) })
            foreach (var p in ctx.GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.Name.StartsWith("DbSet")))
            {
                if (ctx == typeof(DAL.Common.CommonEntities) && !sets.Contains(p.Name)) continue;
                var et = p.PropertyType.GetGenericArguments()[0];
                var ta = et.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.TableAttribute>();
                var table = ta?.Name ?? et.Name; var schema = ta?.Schema ?? "dbo";
                var cols = Dapper.SqlMapper.Query<string>(db, "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table AND TABLE_SCHEMA = @schema", new { table, schema }).ToList();
                var props = et.GetProperties().Where(x => SqlType(x.PropertyType) != null && x.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute>() == null)
                    .Select(x => (name: x.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name ?? x.Name, type: SqlType(x.PropertyType), key: x.GetCustomAttribute<System.ComponentModel.DataAnnotations.KeyAttribute>() != null, ident: x.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedAttribute>()?.DatabaseGeneratedOption == System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity, nn: !x.PropertyType.IsClass && Nullable.GetUnderlyingType(x.PropertyType) == null)).ToList();
                if (cols.Count == 0)
                {
                    sb.AppendLine("-- " + ctx.Name + "." + p.Name);
                    sb.AppendLine("CREATE TABLE IF NOT EXISTS " + table + " (" + string.Join(", ", props.Select(c => c.name + " " + c.type + (c.ident ? " IDENTITY" : "") + (c.key || c.nn ? " NOT NULL" : " NULL"))) 
                        + (props.Any(c => c.key) ? ", PRIMARY KEY (" + string.Join(", ", props.Where(c => c.key).Select(c => c.name)) + ")" : "") + ");");
                }
                else foreach (var c in props.Where(c => !cols.Any(x => string.Equals(x, c.name, StringComparison.OrdinalIgnoreCase))))
                    sb.AppendLine("ALTER TABLE " + table + " ADD COLUMN IF NOT EXISTS " + c.name + " " + c.type + " NULL;");
            }
            File.WriteAllText("/tmp/gen.sql", sb.ToString());
        }
    }
}
namespace Tests.Personal
{
    [Collection("db")]
    public class ZzSql
    {
        readonly string cs;
        public ZzSql(SqlServerFixture db) { cs = db.ConnectionString; }
        [Fact]
        public void Show()
        {
            if (Environment.GetEnvironmentVariable("ZSQL") == null) return;
            var ctx = new DAL.Personal.PersonalEntities(cs);
            string filter = "nour";
            var q = ctx.SecurityUsers.Where(p => string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) ||
                    ((object)p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower())).Select(p => p.SecurityUserCode);
            File.WriteAllText("/tmp/zsql.txt", q.ToString() + "\n" + string.Join(",", q.ToList()));
        }
    }
}
