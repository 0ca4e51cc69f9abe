/*
 * SqlServer: a test/development replacement for Microsoft SQL Server, which can't be had here.
 * It listens on 127.0.0.1 at the port given on its command line, speaks the TDS protocol that
 * Mono's System.Data.SqlClient speaks (pre-login without encryption, login, SQL batches, RPC calls:
 * sp_executesql and stored procedures by name, transaction requests, result sets, row counts,
 * errors) and hands every statement to an in-memory H2 database in MSSQLServer mode, schema dbo.
 * At start it runs the .sql scripts of the folders (in file-name order) or files given after the
 * port, then accepts connections.
 *
 *   javac -cp /usr/share/java/h2.jar -d OUT stubs/SqlServer/*.java
 *   java -cp OUT:/usr/share/java/h2.jar SqlServer PORT [Database] [more scripts: file or folder]...
 *
 * Files: SqlServer.java (start-up, H2, functions SQL Server has and H2 lacks), Session.java (one
 * client connection: TDS in and out, statement execution), TSql.java (T-SQL batch -> H2 statements).
 */
import java.math.BigDecimal;
import java.nio.charset.StandardCharsets;
import java.nio.file.*;
import java.net.*;
import java.sql.*;
import java.util.*;
import java.util.stream.*;

public final class SqlServer
{
    static final String URL = "jdbc:h2:mem:sqlserver;MODE=MSSQLServer;DATABASE_TO_UPPER=FALSE;"
        + "CASE_INSENSITIVE_IDENTIFIERS=TRUE;IGNORECASE=TRUE;DB_CLOSE_DELAY=-1;LOCK_TIMEOUT=10000"
        + ";NON_KEYWORDS=YEAR,MONTH"; // column names in SQL Server, keywords in H2

    public static void main(String[] args) throws Exception
    {
        if (args.length < 1)
        {
            System.err.println("usage: SqlServer PORT [Database folder] [more .sql files or folders]...");
            System.exit(2);
        }
        Connection boot = DriverManager.getConnection(URL);
        try (Statement s = boot.createStatement())
        {
            s.execute("CREATE SCHEMA IF NOT EXISTS dbo");
            s.execute("CREATE ALIAS IF NOT EXISTS dbo.SERVERPROPERTY FOR \"SqlServer.serverProperty\"");
            s.execute("CREATE AGGREGATE IF NOT EXISTS dbo.MSSQL_SUM FOR \"SqlServer$Sum\"");
            s.execute("CREATE ALIAS IF NOT EXISTS dbo.SYSDATETIME FOR \"SqlServer.sysDateTime\"");
            s.execute("CREATE ALIAS IF NOT EXISTS dbo.MSSQL_FORMAT FOR \"SqlServer.format\"");
            s.execute("CREATE ALIAS IF NOT EXISTS dbo.MSSQL_PARSE FOR \"SqlServer.parse\"");
            s.execute("CREATE ALIAS IF NOT EXISTS dbo.MSSQL_CHARINDEX FOR \"SqlServer.charIndex\"");
            for (String f : new String[] {"OBJECT_ID:objectId", "OBJECT_NAME:objectName", "OBJECT_SCHEMA_NAME:objectSchemaName", "QUOTENAME:quoteName"})
                s.execute("CREATE ALIAS IF NOT EXISTS dbo." + f.split(":")[0] + " FOR \"SqlServer." + f.split(":")[1] + "\"");
        }
        TSql.refreshSchemas(boot);
        Session loader = new Session(null);
        for (int i = 1; i < args.length; i++)
            for (Path f : scripts(Paths.get(args[i])))
            {
                String sql = new String(Files.readAllBytes(f), StandardCharsets.UTF_8).replace("\uFEFF", "");
                String error = loader.script(sql);
                if (error != null)
                {
                    System.err.println(f + ": " + error);
                    System.exit(1);
                }
            }
        restartIdentities(boot);
        int port = Integer.parseInt(args[0]);
        ServerSocket server = new ServerSocket(port, 50, InetAddress.getByName("127.0.0.1"));
        System.out.println("SqlServer listening on 127.0.0.1:" + port);
        System.out.flush();
        while (true)
        {
            Socket c = server.accept();
            c.setTcpNoDelay(true);
            Thread t = new Thread(new Session(c));
            t.setDaemon(true);
            t.start();
        }
    }

    static Connection open() throws SQLException
    {
        return DriverManager.getConnection(URL + ";SCHEMA=dbo");
    }

    /** A .sql file, or the .sql files of a folder in file-name order; nothing for a missing path. */
    static List<Path> scripts(Path p) throws Exception
    {
        if (Files.isRegularFile(p))
            return List.of(p);
        if (!Files.isDirectory(p))
            return List.of();
        try (Stream<Path> s = Files.list(p))
        {
            return s.filter(f -> f.toString().toLowerCase().endsWith(".sql")).sorted().collect(Collectors.toList());
        }
    }

    /**
     * H2 doesn't move an identity past values inserted explicitly (SQL Server does, after
     * IDENTITY_INSERT): after the scripts, each identity goes on after the highest value its table holds.
     */
    static void restartIdentities(Connection c) throws SQLException
    {
        List<String[]> columns = new ArrayList<>();
        try (Statement s = c.createStatement();
             ResultSet r = s.executeQuery("SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE IS_IDENTITY = 'YES'"))
        {
            while (r.next())
                columns.add(new String[] {"\"" + r.getString(1) + "\".\"" + r.getString(2) + "\"", "\"" + r.getString(3) + "\""});
        }
        for (String[] tc : columns)
            try (Statement s = c.createStatement(); ResultSet r = s.executeQuery("SELECT MAX(" + tc[1] + ") FROM " + tc[0]))
            {
                if (r.next() && r.getObject(1) != null)
                    s.execute("ALTER TABLE " + tc[0] + " ALTER COLUMN " + tc[1] + " RESTART WITH " + (r.getLong(1) + 1));
            }
    }

    /** SERVERPROPERTY(name), as far as clients ask it (Entity Framework asks EngineEdition). */
    public static String serverProperty(String name)
    {
        switch (name == null ? "" : name.toLowerCase())
        {
            case "engineedition": return "3";
            case "edition": return "Developer Edition (64-bit)";
            case "productversion": return Session.VERSION;
            case "servername": case "machinename": return "localhost";
            default: return null;
        }
    }

    public static java.sql.Timestamp sysDateTime()
    {
        return new java.sql.Timestamp(System.currentTimeMillis());
    }

    /** Date patterns of CONVERT's styles (as far as the project's SQL uses them). */
    static final Map<Integer, String> STYLES = Map.of(101, "MM/dd/yyyy", 102, "yyyy.MM.dd", 103, "dd/MM/yyyy", 104, "dd.MM.yyyy",
        105, "dd-MM-yyyy", 108, "HH:mm:ss", 111, "yyyy/MM/dd", 112, "yyyyMMdd", 120, "yyyy-MM-dd HH:mm:ss", 23, "yyyy-MM-dd");

    static java.time.format.DateTimeFormatter style(int style)
    {
        String p = STYLES.get(style);
        if (p == null)
            throw new IllegalArgumentException("CONVERT style " + style + " is not supported by this SQL Server replacement");
        return java.time.format.DateTimeFormatter.ofPattern(p);
    }

    /** CONVERT(varchar, date, style). */
    public static String format(java.sql.Timestamp v, int style)
    {
        return v == null ? null : v.toLocalDateTime().format(style(style));
    }

    /** Tables by the ids OBJECT_ID gave them: {schema, name}. */
    static final Map<Integer, String[]> OBJECTS = new java.util.concurrent.ConcurrentHashMap<>();

    /** OBJECT_ID('[schema].[table]' or 'table'): an id of the table, null when there is none. */
    public static Integer objectId(Connection c, String name) throws SQLException
    {
        if (name == null)
            return null;
        String[] parts = name.replace("[", "").replace("]", "").split("\\.");
        try (PreparedStatement p = c.prepareStatement("SELECT TABLE_SCHEMA, TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE UPPER(TABLE_NAME) = UPPER(?)"
            + " AND (CAST(? AS VARCHAR) IS NULL OR UPPER(TABLE_SCHEMA) = UPPER(?)) ORDER BY CASE WHEN TABLE_SCHEMA = 'dbo' THEN 0 ELSE 1 END"))
        {
            String schema = parts.length > 1 ? parts[parts.length - 2] : null;
            p.setString(1, parts[parts.length - 1]);
            p.setString(2, schema);
            p.setString(3, schema);
            try (ResultSet r = p.executeQuery())
            {
                if (!r.next())
                    return null;
                int id = (r.getString(1) + "." + r.getString(2)).hashCode() & 0x7FFFFFFF;
                OBJECTS.put(id, new String[] {r.getString(1), r.getString(2)});
                return id;
            }
        }
    }

    public static String objectName(Integer id)
    {
        String[] o = id == null ? null : OBJECTS.get(id);
        return o == null ? null : o[1];
    }

    public static String objectSchemaName(Integer id)
    {
        String[] o = id == null ? null : OBJECTS.get(id);
        return o == null ? null : o[0];
    }

    public static String quoteName(String s)
    {
        return s == null ? null : "[" + s.replace("]", "]]") + "]";
    }

    /** CHARINDEX(find, text[, start]) ignoring case: 1-based position, 0 when absent. */
    public static Integer charIndex(String find, String text, Integer start)
    {
        if (find == null || text == null)
            return null;
        int from = start == null || start < 1 ? 0 : start - 1;
        return text.toLowerCase(java.util.Locale.ROOT).indexOf(find.toLowerCase(java.util.Locale.ROOT), from) + 1;
    }

    public static Integer charIndex(String find, String text)
    {
        return charIndex(find, text, null);
    }

    /** CONVERT(date type, text, style). */
    public static java.sql.Timestamp parse(String v, int style)
    {
        if (v == null)
            return null;
        java.time.temporal.TemporalAccessor a = style(style).parse(v.trim());
        java.time.LocalDate d = a.query(java.time.temporal.TemporalQueries.localDate());
        java.time.LocalTime t = a.query(java.time.temporal.TemporalQueries.localTime());
        return java.sql.Timestamp.valueOf((d == null ? java.time.LocalDate.of(1900, 1, 1) : d).atTime(t == null ? java.time.LocalTime.MIDNIGHT : t));
    }

    /** SUM as SQL Server types it: int for int, smallint and tinyint (H2 gives bigint), bigint for bigint. */
    public static final class Sum implements org.h2.api.AggregateFunction
    {
        Object sum;

        public int getType(int[] in)
        {
            return in[0] == Types.TINYINT || in[0] == Types.SMALLINT ? Types.INTEGER : in[0];
        }

        public void add(Object v)
        {
            if (v instanceof BigDecimal)
                sum = sum == null ? v : ((BigDecimal) sum).add((BigDecimal) v);
            else if (v instanceof Double || v instanceof Float)
                sum = (sum == null ? 0 : (Double) sum) + ((Number) v).doubleValue();
            else if (v != null)
                sum = Math.addExact(sum == null ? 0 : (Long) sum, ((Number) v).longValue());
        }

        public Object getResult()
        {
            return sum;
        }
    }
}
