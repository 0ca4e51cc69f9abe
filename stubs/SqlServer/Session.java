import java.io.*;
import java.math.*;
import java.net.*;
import java.nio.*;
import java.nio.charset.*;
import java.sql.*;
import java.time.*;
import java.util.*;

/** One client connection: TDS messages in and out, and what they ask run on its own H2 connection. */
final class Session implements Runnable
{
    static final String VERSION = "13.0.4001.0";
    static final byte[] COLLATION = {0x09, 0x04, (byte) 0xD0, 0x00, 0x34}; // SQL_Latin1_General_CP1_CI_AS
    static final long DAY1900 = LocalDate.of(1900, 1, 1).toEpochDay(), DAY1 = LocalDate.of(1, 1, 1).toEpochDay();
    static final int DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF, MORE = 1, ERROR = 2, COUNT = 0x10;
    static final Charset UTF16 = StandardCharsets.UTF_16LE, CP1252 = Charset.forName("windows-1252");

    static final class Param
    {
        String name, cast;
        Object value;
    }

    final Socket socket;
    final Out o = new Out();
    final Map<String, Savepoint> savepoints = new HashMap<>();
    final Set<String> declared = new HashSet<>(); // the variables the current batch DECLAREs
    Connection db;
    DataInputStream in;
    OutputStream out;
    int packetSize = 4096, type, status, tranDepth;
    long rowCount, tranId;
    boolean nocount;
    String lastError;

    Session(Socket socket)
    {
        this.socket = socket;
    }

    public void run()
    {
        try (Socket s = socket; Connection c = db = SqlServer.open())
        {
            in = new DataInputStream(new BufferedInputStream(s.getInputStream()));
            out = new BufferedOutputStream(s.getOutputStream());
            for (byte[] m; (m = read()) != null; send())
            {
                ByteBuffer b = ByteBuffer.wrap(m).order(ByteOrder.LITTLE_ENDIAN);
                o.reset();
                if ((status & 0x18) != 0)
                    reset();
                switch (type)
                {
                    case 0x12: prelogin(); break;
                    case 0x10: login(b); break;
                    case 0x01: headers(b); batch(chars(b, b.remaining() / 2), null, false); break;
                    case 0x03: headers(b); while (b.hasRemaining()) rpc(b); break;
                    case 0x0E: headers(b); tm(b); break;
                    case 0x06: done(DONE, 0x20, 0, 0); break;
                    default: throw new IOException("unsupported TDS message type " + type);
                }
            }
        }
        catch (SocketException e)
        {
        }
        catch (Exception e)
        {
            e.printStackTrace();
        }
    }

    /** Runs a start-up script; returns its first error or null. */
    String script(String sql) throws SQLException
    {
        if (db == null)
            db = SqlServer.open();
        o.reset();
        lastError = null;
        batch(sql, null, false);
        return lastError;
    }

    byte[] read() throws IOException
    {
        ByteArrayOutputStream m = new ByteArrayOutputStream();
        byte[] h = new byte[8];
        for (boolean first = true; ; first = false)
        {
            try
            {
                in.readFully(h);
            }
            catch (EOFException e)
            {
                return null;
            }
            if (first)
            {
                type = h[0] & 255;
                status = h[1] & 255;
            }
            byte[] d = new byte[((h[2] & 255) << 8 | (h[3] & 255)) - 8];
            in.readFully(d);
            m.write(d);
            if ((h[1] & 1) != 0)
                return m.toByteArray();
        }
    }

    void send() throws IOException
    {
        byte[] d = o.toByteArray();
        int off = 0, id = 1;
        do
        {
            int n = Math.min(packetSize - 8, d.length - off), len = n + 8;
            out.write(new byte[] {4, (byte) (off + n == d.length ? 1 : 0), (byte) (len >> 8), (byte) len, 0, 0, (byte) id++, 0});
            out.write(d, off, n);
            off += n;
        } while (off < d.length);
        out.flush();
    }

    /** A pooled connection taken again: session state back to new; an open transaction rolls back unless kept (0x10). */
    void reset() throws SQLException
    {
        nocount = false;
        if (tranDepth > 0 && (status & 0x10) == 0)
        {
            db.rollback();
            db.setAutoCommit(true);
            tranDepth = 0;
            savepoints.clear();
        }
    }

    void prelogin()
    {
        int[] ids = {0, 1, 2, 4}; // version, encryption (not supported), instance (ok), MARS (off)
        byte[][] v = {{13, 0, 0x0F, (byte) 0xA1, 0, 0}, {2}, {0}, {0}};
        int off = ids.length * 5 + 1;
        for (int k = 0; k < ids.length; k++)
        {
            o.b(ids[k]);
            o.b(off >> 8);
            o.b(off);
            o.s(v[k].length << 8);
            off += v[k].length;
        }
        o.b(0xFF);
        for (byte[] x : v)
            o.write(x, 0, x.length);
    }

    void login(ByteBuffer b)
    {
        int version = b.getInt(4), size = b.getInt(8);
        int dbOff = b.getShort(68) & 0xFFFF, dbLen = b.getShort(70) & 0xFFFF;
        String database = new String(b.array(), dbOff, dbLen * 2, UTF16);
        env(1, database.isEmpty() ? "master" : database, "master");
        env(7, COLLATION, new byte[0]);
        o.b(0xAD);
        int p = o.hole();
        o.b(1);
        o.i(Integer.reverseBytes(version)); // the client's TDS version (7.4 from Mono), high byte first
        o.bvar("Microsoft SQL Server");
        o.b(13);
        o.b(0);
        o.b(4001 >> 8);
        o.b(4001 & 255);
        o.fill(p);
        packetSize = size >= 512 && size <= 32767 ? size : 4096;
        env(4, String.valueOf(packetSize), "4096");
        done(DONE, 0, 0, 0);
    }

    static void headers(ByteBuffer b)
    {
        b.position(b.position() + b.getInt(b.position()));
    }

    static String chars(ByteBuffer b, int n)
    {
        String s = new String(b.array(), b.position(), n * 2, UTF16);
        b.position(b.position() + n * 2);
        return s;
    }

    /** Runs a batch; rpc: inside a procedure call (DONEINPROC, the caller ends with DONEPROC). */
    boolean batch(String sql, Map<String, Param> params, boolean rpc)
    {
        int mark = o.size();
        try
        {
            declared.clear();
            List<List<String>> stmts = TSql.split(TSql.tokens(sql), declared);
            for (int k = 0; k < stmts.size(); k++, mark = o.size())
                exec(stmts.get(k), params, rpc ? DONEINPROC : DONE, rpc || k + 1 < stmts.size() ? MORE : 0);
            if (stmts.isEmpty() && !rpc)
                done(DONE, 0, 0, 0);
            return true;
        }
        catch (Exception e)
        {
            o.cut(mark);
            error(e);
            if (!rpc)
                done(DONE, ERROR, 0, 0);
            return false;
        }
    }

    void exec(List<String> t, Map<String, Param> params, int token, int more) throws SQLException
    {
        String w = TSql.word(t, 0), w2 = TSql.word(t, 1);
        if (w.equals("SET") && TSql.OPTIONS.contains(w2))
        {
            if (w2.equals("NOCOUNT"))
                nocount = TSql.word(t, 2).equals("ON");
            done(token, more, 0, 0);
            return;
        }
        boolean tran = w2.startsWith("TRAN") || w2.equals("WORK");
        if ((tran && (w.equals("BEGIN") || w.equals("SAVE"))) || w.equals("COMMIT") || w.equals("ROLLBACK"))
        {
            String name = tran ? TSql.word(t, 2) : w2;
            if (w.equals("BEGIN")) begin();
            else if (w.equals("SAVE")) save(name);
            else if (w.equals("COMMIT")) commit();
            else rollback(name);
            done(token, more, 0, 0);
            return;
        }
        if (w.equals("IF"))
        {
            runIf(t, params, token, more);
            return;
        }
        if (w.equals("EXEC") || w.equals("EXECUTE"))
            t = TSql.exec(t);
        else if (w.equals("SELECT") && w2.startsWith("@") && !w2.startsWith("@@") && TSql.word(t, 2).equals("="))
            t = TSql.selectInto(t);
        TSql.Sql q = TSql.rewrite(t, params, declared, rowCount, tranDepth > 0);
        try (PreparedStatement st = db.prepareStatement(q.text.toString()))
        {
            for (int i = 0; i < q.args.size(); i++)
                st.setObject(i + 1, q.args.get(i));
            if (st.execute())
            {
                try (ResultSet r = st.getResultSet())
                {
                    rowCount = rows(r);
                }
                done(token, more | (nocount ? 0 : COUNT), 0xC1, rowCount);
                return;
            }
            int cmd = w.equals("INSERT") ? 0xC3 : w.equals("DELETE") ? 0xC4
                : Set.of("UPDATE", "MERGE", "WITH").contains(w) ? 0xC5 : 0;
            rowCount = cmd == 0 ? 0 : st.getUpdateCount();
            done(token, more | (cmd == 0 || nocount ? 0 : COUNT), cmd, rowCount);
            if (TSql.DDL.contains(w) || w.equals("DROP"))
                TSql.refreshSchemas(db);
        }
    }

    /** IF cond BEGIN ... END [ELSE BEGIN ... END]: the condition is asked of H2, then the chosen block's statements run. */
    void runIf(List<String> t, Map<String, Param> params, int token, int more) throws SQLException
    {
        List<List<String>> parts = TSql.ifParts(t);
        List<String> test = new ArrayList<>(TSql.tokens("SELECT CASE WHEN "));
        test.addAll(parts.get(0));
        test.addAll(TSql.tokens(" THEN 1 ELSE 0 END"));
        TSql.Sql q = TSql.rewrite(test, params, declared, rowCount, tranDepth > 0);
        boolean yes;
        try (PreparedStatement st = db.prepareStatement(q.text.toString()))
        {
            for (int i = 0; i < q.args.size(); i++)
                st.setObject(i + 1, q.args.get(i));
            try (ResultSet r = st.executeQuery())
            {
                yes = r.next() && r.getInt(1) == 1;
            }
        }
        List<List<String>> body = TSql.split(parts.get(yes ? 1 : 2), declared);
        for (int k = 0; k < body.size(); k++)
            exec(body.get(k), params, token, k + 1 < body.size() ? more | MORE : more);
        if (body.isEmpty())
            done(token, more, 0, 0);
    }

    /** A result set: all rows are read first (a decimal of no fixed scale takes that of its values). */
    long rows(ResultSet r) throws SQLException
    {
        ResultSetMetaData m = r.getMetaData();
        Col[] cols = new Col[m.getColumnCount()];
        for (int i = 0; i < cols.length; i++)
            cols[i] = new Col(m, i + 1);
        List<Object[]> data = new ArrayList<>();
        while (r.next())
        {
            Object[] row = new Object[cols.length];
            for (int i = 0; i < cols.length; i++)
                row[i] = cols[i].read(r, i + 1);
            data.add(row);
        }
        o.b(0x81);
        o.s(cols.length);
        for (int i = 0; i < cols.length; i++)
        {
            o.i(0);
            o.s(1 | (m.isAutoIncrement(i + 1) ? 0x10 : 0)); // always nullable: SqlClient reads NOT NULL columns as fixed types
            cols[i].type(o);
            o.bvar(m.getColumnLabel(i + 1));
        }
        for (Object[] row : data)
        {
            o.b(0xD1);
            for (int i = 0; i < cols.length; i++)
                cols[i].value(o, row[i]);
        }
        return data.size();
    }

    /** One RPC: sp_executesql (id 10) or a procedure by name, run as CALL name(params in sent order). */
    void rpc(ByteBuffer b)
    {
        int len = b.getShort() & 0xFFFF, id = len == 0xFFFF ? b.getShort() & 0xFFFF : 0;
        String name = id != 0 ? "" : chars(b, len);
        b.getShort();
        List<Param> ps = new ArrayList<>();
        Map<String, Param> named = new HashMap<>();
        boolean ok;
        try
        {
            while (b.hasRemaining())
            {
                int c = b.get(b.position()) & 255;
                if (c == 0x80 || c == 0xFF)
                {
                    b.get();
                    break;
                }
                ps.add(param(b));
            }
            String proc = name.replaceAll("[\\[\\]]", "").toLowerCase(Locale.ROOT);
            if (id == 10 || proc.equals("sp_executesql") || proc.endsWith(".sp_executesql"))
            {
                for (Param p : ps.subList(Math.min(2, ps.size()), ps.size()))
                    named.put(TSql.up(p.name), p);
                ok = batch((String) ps.get(0).value, named, true);
            }
            else if (id != 0)
                throw new SQLException("RPC procedure id " + id + " is not supported by this SQL Server replacement");
            else
            {
                StringJoiner call = new StringJoiner(", ", "CALL " + name + "(", ")");
                for (Param p : ps)
                {
                    call.add(p.name);
                    named.put(TSql.up(p.name), p);
                }
                ok = batch(call.toString(), named, true);
            }
        }
        catch (Exception e)
        {
            b.position(b.limit());
            error(e);
            ok = false;
        }
        o.b(0x79);
        o.i(0);
        done(DONEPROC, ok ? 0 : ERROR, 0, 0);
    }

    /** Transaction manager request: begin, commit, rollback, save (no distributed transactions). */
    void tm(ByteBuffer b)
    {
        try
        {
            int req = b.getShort();
            if (req == 5)
                begin();
            else if (req == 7 || req == 8)
            {
                String name = bvar(b);
                int flags = b.hasRemaining() ? b.get() : 0;
                if (req == 7)
                {
                    tranDepth = Math.min(tranDepth, 1);
                    commit();
                }
                else
                    rollback(name);
                if ((flags & 1) != 0)
                    begin();
            }
            else if (req == 9)
                save(bvar(b));
            else
                throw new SQLException("transaction request " + req + " (distributed transactions) is not supported");
            done(DONE, 0, 0, 0);
        }
        catch (SQLException e)
        {
            error(e);
            done(DONE, ERROR, 0, 0);
        }
    }

    void begin() throws SQLException
    {
        if (tranDepth++ > 0)
            return;
        db.setAutoCommit(false);
        env(8, desc(++tranId), new byte[0]);
    }

    void commit() throws SQLException
    {
        if (tranDepth == 0 || --tranDepth > 0)
            return;
        db.commit();
        finish(9);
    }

    void rollback(String name) throws SQLException
    {
        Savepoint sp = savepoints.get(TSql.up(name));
        if (sp != null)
            db.rollback(sp);
        else if (tranDepth > 0)
        {
            db.rollback();
            tranDepth = 0;
            finish(10);
        }
    }

    void save(String name) throws SQLException
    {
        if (tranDepth > 0)
            savepoints.put(TSql.up(name), db.setSavepoint());
    }

    void finish(int envType) throws SQLException
    {
        db.setAutoCommit(true);
        savepoints.clear();
        env(envType, new byte[0], desc(tranId));
    }

    static byte[] desc(long id)
    {
        return ByteBuffer.allocate(8).order(ByteOrder.LITTLE_ENDIAN).putLong(id).array();
    }

    void env(int type, Object newValue, Object oldValue)
    {
        o.b(0xE3);
        int p = o.hole();
        o.b(type);
        for (Object v : new Object[] {newValue, oldValue})
            if (v instanceof String)
                o.bvar((String) v);
            else
            {
                o.b(((byte[]) v).length);
                o.write((byte[]) v, 0, ((byte[]) v).length);
            }
        o.fill(p);
    }

    void done(int token, int status, int cmd, long count)
    {
        o.b(token);
        o.s(status);
        o.s(cmd);
        o.l(count);
    }

    void error(Exception e)
    {
        int number = e instanceof SQLException ? ((SQLException) e).getErrorCode() : 50000;
        number = number == 23505 ? 2627 : number == 23503 || number == 23506 ? 547 : number == 23502 ? 515 : number;
        String msg = String.valueOf(e.getMessage());
        lastError = msg = msg.length() > 4000 ? msg.substring(0, 4000) : msg;
        o.b(0xAA);
        int p = o.hole();
        o.i(number);
        o.b(1);
        o.b(16);
        o.s(msg.length());
        o.chars(msg);
        o.bvar("SqlServer");
        o.bvar("");
        o.i(1);
        o.fill(p);
    }

    static int u8(ByteBuffer b)
    {
        return b.get() & 255;
    }

    static String bvar(ByteBuffer b)
    {
        return chars(b, u8(b));
    }

    static long uint(ByteBuffer b, int n)
    {
        long v = 0;
        for (int k = 0; k < n; k++)
            v |= (long) u8(b) << (8 * k);
        return v;
    }

    static byte[] bytes(ByteBuffer b, int n)
    {
        if (n == 0xFFFF || n < 0)
            return null;
        byte[] v = new byte[n];
        b.get(v);
        return v;
    }

    static byte[] plp(ByteBuffer b)
    {
        if (b.getLong() == -1)
            return null;
        ByteArrayOutputStream v = new ByteArrayOutputStream();
        for (int n; (n = b.getInt()) != 0; )
            v.write(bytes(b, n), 0, n);
        return v.toByteArray();
    }

    static LocalDateTime day1900(long days)
    {
        return LocalDate.ofEpochDay(DAY1900 + days).atStartOfDay();
    }

    /** A parameter of an RPC call: name, type (as the H2 type to CAST the '?' to) and value. */
    static Param param(ByteBuffer b) throws SQLException
    {
        Param p = new Param();
        p.name = bvar(b);
        b.get(); // status: by-reference (output) or default value; outputs are not sent back
        int t = u8(b), len, scale;
        switch (t)
        {
            case 0x26: // INTN
                len = u8(b);
                p.cast = len == 8 ? "BIGINT" : len == 4 ? "INT" : "SMALLINT";
                len = u8(b);
                p.value = len == 0 ? null : len == 1 ? (Object) (short) u8(b) : len == 2 ? (Object) b.getShort()
                    : len == 4 ? (Object) b.getInt() : (Object) b.getLong();
                break;
            case 0x68: // BITN
                u8(b);
                p.cast = "BIT";
                p.value = u8(b) == 0 ? null : (Object) (b.get() != 0);
                break;
            case 0x6D: // FLTN
                p.cast = u8(b) == 4 ? "REAL" : "FLOAT";
                len = u8(b);
                p.value = len == 0 ? null : len == 4 ? (Object) b.getFloat() : (Object) b.getDouble();
                break;
            case 0x6E: // MONEYN
                u8(b);
                p.cast = "DECIMAL(19,4)";
                len = u8(b);
                p.value = len == 0 ? null : BigDecimal.valueOf(len == 4 ? b.getInt() : ((long) b.getInt() << 32) | (b.getInt() & 0xFFFFFFFFL), 4);
                break;
            case 0x6F: // DATETIMN: days since 1900 and 1/300 s, or smalldatetime: days and minutes
                u8(b);
                p.cast = "TIMESTAMP";
                len = u8(b);
                p.value = len == 0 ? null : len == 4 ? day1900(b.getShort() & 0xFFFF).plusMinutes(b.getShort() & 0xFFFF)
                    : day1900(b.getInt()).plusNanos(Math.round(b.getInt() * 10 / 3.0) * 1_000_000L);
                break;
            case 0x6A: case 0x6C: // DECIMALN, NUMERICN
                u8(b);
                int prec = u8(b);
                scale = u8(b);
                p.cast = "DECIMAL(" + prec + "," + scale + ")";
                len = u8(b);
                if (len > 0)
                {
                    boolean positive = b.get() != 0;
                    byte[] m = bytes(b, len - 1);
                    for (int k = 0; k < m.length / 2; k++)
                    {
                        byte x = m[k];
                        m[k] = m[m.length - 1 - k];
                        m[m.length - 1 - k] = x;
                    }
                    BigInteger v = new BigInteger(1, m);
                    p.value = new BigDecimal(positive ? v : v.negate(), scale);
                }
                break;
            case 0x24: // GUID
                u8(b);
                p.cast = "UUID";
                p.value = u8(b) == 0 ? null : uuid(bytes(b, 16));
                break;
            case 0x28: // DATE
                p.cast = "DATE";
                p.value = u8(b) == 0 ? null : LocalDate.ofEpochDay(DAY1 + uint(b, 3));
                break;
            case 0x29: case 0x2A: case 0x2B: // TIME, DATETIME2, DATETIMEOFFSET
                scale = u8(b);
                len = u8(b);
                p.cast = t == 0x29 ? "TIME(7)" : t == 0x2A ? "TIMESTAMP(7)" : "TIMESTAMP(7) WITH TIME ZONE";
                if (len == 0)
                    break;
                long nanos = uint(b, t == 0x29 ? len : t == 0x2A ? len - 3 : len - 5) * (long) Math.pow(10, 9 - scale);
                if (t == 0x29)
                    p.value = LocalTime.ofNanoOfDay(nanos);
                else
                {
                    LocalDateTime d = LocalDate.ofEpochDay(DAY1 + uint(b, 3)).atStartOfDay().plusNanos(nanos);
                    p.value = t == 0x2A ? d : d.atOffset(ZoneOffset.UTC).withOffsetSameInstant(ZoneOffset.ofTotalSeconds(b.getShort() * 60));
                }
                break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
            {
                boolean text = t != 0xA5 && t != 0xAD;
                len = b.getShort() & 0xFFFF;
                if (text)
                    b.position(b.position() + 5);
                byte[] v = len == 0xFFFF ? plp(b) : bytes(b, b.getShort() & 0xFFFF);
                p.cast = text ? "VARCHAR" : "VARBINARY";
                p.value = !text || v == null ? v : new String(v, t == 0xE7 || t == 0xEF ? UTF16 : CP1252);
                break;
            }
            case 0x63: case 0x23: case 0x22: // NTEXT, TEXT, IMAGE
            {
                b.getInt();
                if (t != 0x22)
                    b.position(b.position() + 5);
                byte[] v = bytes(b, b.getInt());
                p.cast = t == 0x22 ? "VARBINARY" : "VARCHAR";
                p.value = t == 0x22 || v == null ? v : new String(v, t == 0x63 ? UTF16 : CP1252);
                break;
            }
            case 0xF1: // XML
                b.get();
                p.cast = "VARCHAR";
                byte[] x = plp(b);
                p.value = x == null ? null : new String(x, UTF16);
                break;
            default:
                throw new SQLException("parameter " + p.name + ": TDS type 0x" + Integer.toHexString(t) + " is not supported");
        }
        return p;
    }

    /** SQL Server's GUID byte order: the first three groups little endian. */
    static byte[] guidOrder(byte[] g)
    {
        return new byte[] {g[3], g[2], g[1], g[0], g[5], g[4], g[7], g[6], g[8], g[9], g[10], g[11], g[12], g[13], g[14], g[15]};
    }

    static UUID uuid(byte[] g)
    {
        ByteBuffer b = ByteBuffer.wrap(guidOrder(g));
        return new UUID(b.getLong(), b.getLong());
    }

    /** A result column: the TDS type SqlClient reads for the H2 type, and its values. */
    static final class Col
    {
        int t = 0xE7, len, prec, scale;
        Class<?> cls = String.class;
        boolean unbounded; // a decimal of no fixed precision (e.g. a SUM): its scale comes from the values

        Col(ResultSetMetaData m, int i) throws SQLException
        {
            String name = m.getColumnTypeName(i).toUpperCase(Locale.ROOT);
            long p = m.getPrecision(i);
            int jt = name.equals("UUID") ? Integer.MIN_VALUE : name.startsWith("DECFLOAT") ? Types.DOUBLE : m.getColumnType(i);
            switch (jt)
            {
                case Types.TINYINT: case Types.SMALLINT: case Types.INTEGER: case Types.BIGINT: case Types.NULL:
                    t = 0x26;
                    len = jt == Types.TINYINT ? 1 : jt == Types.SMALLINT ? 2 : jt == Types.BIGINT ? 8 : 4;
                    cls = Long.class;
                    break;
                case Types.BOOLEAN: case Types.BIT: t = 0x68; len = 1; cls = Boolean.class; break;
                case Types.REAL: case Types.FLOAT: case Types.DOUBLE:
                    t = 0x6D;
                    len = jt == Types.REAL ? 4 : 8;
                    cls = Double.class;
                    break;
                case Types.NUMERIC: case Types.DECIMAL:
                    t = 0x6A;
                    unbounded = p > 38;
                    prec = (int) Math.max(1, Math.min(38, p));
                    scale = unbounded ? 0 : Math.max(0, Math.min(prec, m.getScale(i)));
                    len = prec <= 9 ? 5 : prec <= 19 ? 9 : prec <= 28 ? 13 : 17;
                    cls = BigDecimal.class;
                    break;
                case Types.TIMESTAMP: case Types.TIMESTAMP_WITH_TIMEZONE: t = 0x6F; len = 8; cls = LocalDateTime.class; break;
                case Types.DATE: t = 0x28; cls = LocalDate.class; break;
                case Types.TIME: case Types.TIME_WITH_TIMEZONE: t = 0x29; scale = 7; cls = LocalTime.class; break;
                case Integer.MIN_VALUE: t = 0x24; len = 16; cls = UUID.class; break;
                case Types.BINARY: case Types.VARBINARY: case Types.LONGVARBINARY: case Types.BLOB:
                    t = 0xA5;
                    len = p > 0 && p <= 8000 ? (int) p : 0xFFFF;
                    cls = byte[].class;
                    break;
                default:
                    len = p > 0 && p <= 4000 ? (int) p * 2 : p == 0 ? 2 : 0xFFFF;
            }
        }

        Object read(ResultSet r, int i) throws SQLException
        {
            Object v = r.getObject(i, cls);
            if (unbounded && v != null)
                scale = Math.max(scale, Math.min(38, ((BigDecimal) v).scale()));
            return v;
        }

        void type(Out o)
        {
            o.b(t);
            if (t == 0x6A)
            {
                o.b(len);
                o.b(prec);
                o.b(scale);
            }
            else if (t == 0x29)
                o.b(scale);
            else if (t == 0xA5 || t == 0xE7)
            {
                o.s(len);
                if (t == 0xE7)
                    o.write(COLLATION, 0, 5);
            }
            else if (t != 0x28)
                o.b(len);
        }

        void value(Out o, Object v) throws SQLException
        {
            if (v == null)
            {
                if (t != 0xE7 && t != 0xA5) o.b(0);
                else if (len == 0xFFFF) o.l(-1);
                else o.s(0xFFFF);
                return;
            }
            switch (t)
            {
                case 0x26:
                    o.b(len);
                    for (int k = 0; k < len; k++)
                        o.b((int) ((Long) v >> (8 * k)));
                    break;
                case 0x68:
                    o.b(1);
                    o.b((Boolean) v ? 1 : 0);
                    break;
                case 0x6D:
                    o.b(len);
                    if (len == 4) o.i(Float.floatToIntBits(((Double) v).floatValue()));
                    else o.l(Double.doubleToLongBits((Double) v));
                    break;
                case 0x6A:
                {
                    BigInteger u = ((BigDecimal) v).setScale(scale, RoundingMode.HALF_UP).unscaledValue();
                    if (u.abs().bitLength() > (len - 1) * 8)
                        throw new SQLException("Arithmetic overflow converting " + v + " to decimal(" + prec + "," + scale + ")");
                    o.b(len);
                    o.b(u.signum() < 0 ? 0 : 1);
                    byte[] be = u.abs().toByteArray();
                    for (int k = 0; k < len - 1; k++)
                        o.b(k < be.length ? be[be.length - 1 - k] : 0);
                    break;
                }
                case 0x6F:
                {
                    LocalDateTime d = (LocalDateTime) v;
                    long days = d.toLocalDate().toEpochDay() - DAY1900, ticks = Math.round(d.toLocalTime().toNanoOfDay() * 3 / 1e7);
                    if (ticks >= 25920000)
                    {
                        days++;
                        ticks = 0;
                    }
                    o.b(8);
                    o.i((int) days);
                    o.i((int) ticks);
                    break;
                }
                case 0x28:
                {
                    long d = ((LocalDate) v).toEpochDay() - DAY1;
                    o.b(3);
                    o.b((int) d);
                    o.s((int) (d >> 8));
                    break;
                }
                case 0x29:
                {
                    long u = ((LocalTime) v).toNanoOfDay() / 100;
                    o.b(5);
                    o.i((int) u);
                    o.b((int) (u >> 32));
                    break;
                }
                case 0x24:
                {
                    UUID u = (UUID) v;
                    o.b(16);
                    o.write(guidOrder(ByteBuffer.allocate(16).putLong(u.getMostSignificantBits()).putLong(u.getLeastSignificantBits()).array()), 0, 16);
                    break;
                }
                default:
                {
                    byte[] b = t == 0xE7 ? ((String) v).getBytes(UTF16) : (byte[]) v;
                    if (len != 0xFFFF)
                        o.s(b.length);
                    else
                    {
                        o.l(b.length);
                        if (b.length > 0)
                            o.i(b.length);
                    }
                    o.write(b, 0, b.length);
                    if (len == 0xFFFF)
                        o.i(0);
                }
            }
        }
    }

    /** The response being built: little-endian writers and length holes. */
    static final class Out extends ByteArrayOutputStream
    {
        void b(int v)
        {
            write(v);
        }

        void s(int v)
        {
            write(v);
            write(v >> 8);
        }

        void i(int v)
        {
            s(v);
            s(v >> 16);
        }

        void l(long v)
        {
            i((int) v);
            i((int) (v >> 32));
        }

        void chars(String v)
        {
            byte[] x = v.getBytes(UTF16);
            write(x, 0, x.length);
        }

        void bvar(String v)
        {
            v = v.length() > 255 ? v.substring(0, 255) : v;
            b(v.length());
            chars(v);
        }

        int hole()
        {
            s(0);
            return count - 2;
        }

        void fill(int p)
        {
            int n = count - p - 2;
            buf[p] = (byte) n;
            buf[p + 1] = (byte) (n >> 8);
        }

        void cut(int n)
        {
            count = n;
        }
    }
}
