import java.sql.*;
import java.util.*;

/** Turns a T-SQL batch into H2 statements: splitting, and the few rewrites of what H2 lacks. */
final class TSql
{
    /** SET options of SQL Server that H2 doesn't have; they are accepted and ignored (NOCOUNT is kept). */
    static final Set<String> OPTIONS = Set.of("NOCOUNT", "ANSI_NULLS", "ANSI_PADDING", "ANSI_WARNINGS",
        "ANSI_NULL_DFLT_ON", "QUOTED_IDENTIFIER", "ARITHABORT", "XACT_ABORT", "TRANSACTION", "DATEFORMAT",
        "DATEFIRST", "LANGUAGE", "TEXTSIZE", "CONCAT_NULL_YIELDS_NULL", "NUMERIC_ROUNDABORT",
        "DEADLOCK_PRIORITY", "LOCK_TIMEOUT", "IMPLICIT_TRANSACTIONS", "IDENTITY_INSERT", "FMTONLY",
        "NO_BROWSETABLE", "STATISTICS", "ROWCOUNT", "CURSOR_CLOSE_ON_COMMIT");
    /** Words after which a statement keyword continues the statement instead of starting one. */
    static final Set<String> CONTINUES = Set.of("UNION", "ALL", "EXCEPT", "INTERSECT", "MINUS", "AS", "FOR",
        "THEN", "ELSE", "ON", "OF", "AFTER", "BEFORE", "INSTEAD", "INTO", "NOT", ",", "(");
    static final Set<String> DDL = Set.of("CREATE", "ALTER", "GRANT", "REVOKE", "DENY");
    static final Set<String> MAIN = Set.of("SELECT", "INSERT", "UPDATE", "DELETE", "MERGE");
    static volatile Map<String, String> schemas = Map.of();
    /** Names of bit columns (lower case) that no table has as text: "name = 1" becomes "name = TRUE". */
    static volatile Set<String> bits = Set.of();

    static final class Sql
    {
        final StringBuilder text = new StringBuilder();
        final List<Object> args = new ArrayList<>();
    }

    /** Words, [names], "names", 'strings', N'strings', $$bodies$$, comments, blanks, single characters. */
    static List<String> tokens(String s)
    {
        List<String> out = new ArrayList<>();
        int n = s.length();
        for (int i = 0, j; i < n; i = j)
        {
            char c = s.charAt(i);
            char d = i + 1 < n ? s.charAt(i + 1) : 0;
            j = i + 1;
            if (Character.isWhitespace(c))
                while (j < n && Character.isWhitespace(s.charAt(j))) j++;
            else if (c == '-' && d == '-')
                while (j < n && s.charAt(j) != '\n') j++;
            else if ((c == '/' && d == '*') || (c == '$' && d == '$'))
                j = (j = s.indexOf(c == '/' ? "*/" : "$$", i + 2)) < 0 ? n : j + 2;
            else if (c == '\'' || c == '"' || c == '[' || ((c == 'N' || c == 'n') && d == '\''))
            {
                char close = c == '[' ? ']' : c == '"' ? '"' : '\'';
                if (d == '\'' && c != '\'')
                    j++;
                while (j < n)
                    if (s.charAt(j++) == close)
                    {
                        if (j < n && s.charAt(j) == close) j++;
                        else break;
                    }
            }
            else if (word(c))
                while (j < n && (word(s.charAt(j)) || s.charAt(j) == '$')) j++;
            out.add(s.substring(i, j));
        }
        return out;
    }

    static boolean word(char c)
    {
        return Character.isLetterOrDigit(c) || c == '_' || c == '@' || c == '#';
    }

    static boolean blank(String t)
    {
        return Character.isWhitespace(t.charAt(0)) || t.startsWith("--") || t.startsWith("/*");
    }

    static boolean isName(String t)
    {
        char c = t.charAt(0);
        return c == '[' || c == '"' || Character.isLetter(c) || c == '_' || c == '#';
    }

    static String name(String t)
    {
        char c = t.charAt(0);
        return c == '[' ? t.substring(1, t.length() - 1).replace("]]", "]")
            : c == '"' ? t.substring(1, t.length() - 1).replace("\"\"", "\"") : t;
    }

    static String up(String t)
    {
        return t.toUpperCase(Locale.ROOT);
    }

    /** The k-th non-blank token of t, upper case, or "". */
    static String word(List<String> t, int k)
    {
        for (String x : t)
            if (!blank(x) && k-- == 0)
                return up(x);
        return "";
    }

    static int next(List<String> t, int i)
    {
        for (i++; i < t.size() && blank(t.get(i)); i++) ;
        return i;
    }

    static int close(List<String> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.size(); i++)
            if (t.get(i).equals("(")) depth++;
            else if (t.get(i).equals(")") && --depth == 0) return i;
        return t.size() - 1;
    }

    static void refreshSchemas(Connection c) throws SQLException
    {
        Map<String, String> m = new HashMap<>();
        try (Statement s = c.createStatement();
             ResultSet r = s.executeQuery("SELECT SCHEMA_NAME FROM INFORMATION_SCHEMA.SCHEMATA"))
        {
            while (r.next())
                m.put(r.getString(1).toLowerCase(Locale.ROOT), r.getString(1));
        }
        schemas = m;
        Set<String> b = new HashSet<>(), text = new HashSet<>();
        try (Statement s = c.createStatement();
             ResultSet r = s.executeQuery("SELECT LOWER(COLUMN_NAME), DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS"))
        {
            while (r.next())
                (r.getString(2).equals("BOOLEAN") ? b : r.getString(2).startsWith("CHARACTER") ? text : new HashSet<String>()).add(r.getString(1));
        }
        b.removeAll(text);
        bits = b;
    }

    /**
     * "bitColumn = 1" and "1 = bitColumn" (also 0) compare with TRUE/FALSE: H2 can't compare its
     * BOOLEAN with a number once it turns "a = 1 OR b = 1" into "1 IN (a, b)".
     */
    static List<String> bits(List<String> t)
    {
        for (int k = 0; k < t.size(); k++)
        {
            if (up(t.get(k)).equals("CASE")) // CASE bitColumn WHEN 1 ...: the same for the WHEN values
            {
                int w = next(t, k), name = w;
                for (; w + 1 < t.size() && !up(t.get(w)).equals("WHEN") && (isName(t.get(w)) || t.get(w).equals(".")); w = next(t, w))
                    name = isName(t.get(w)) ? w : name;
                if (w < t.size() && up(t.get(w)).equals("WHEN") && name != w && bits.contains(name(t.get(name)).toLowerCase(Locale.ROOT)))
                    for (int j = w, depth = 0; j < t.size() && depth >= 0; j++)
                    {
                        String u = up(t.get(j));
                        if (u.equals("CASE")) depth++;
                        else if (u.equals("END")) depth--;
                        else if (depth == 0 && u.equals("WHEN") && next(t, j) < t.size() && t.get(next(t, j)).matches("[01]"))
                            t.set(next(t, j), t.get(next(t, j)).equals("1") ? "TRUE" : "FALSE");
                    }
            }
            if (!t.get(k).equals("="))
                continue;
            int p = k - 1, n = next(t, k);
            while (p >= 0 && blank(t.get(p))) p--;
            if (p < 0 || n >= t.size())
                continue;
            int name = -1, number = -1;
            if ((t.get(n).equals("0") || t.get(n).equals("1")) && isName(t.get(p)))
            {
                name = p;
                number = n;
            }
            else if ((t.get(p).equals("0") || t.get(p).equals("1")) && isName(t.get(n)))
            {
                for (name = n; next(t, name) + 1 < t.size() && t.get(next(t, name)).equals("."); name = next(t, next(t, name))) ;
                number = p;
            }
            if (number >= 0 && (number != n || next(t, n) >= t.size() || !t.get(next(t, n)).equals(".")) && bits.contains(name(t.get(name)).toLowerCase(Locale.ROOT)))
                t.set(number, t.get(number).equals("1") ? "TRUE" : "FALSE");
        }
        return t;
    }

    /**
     * Splits a batch at ';', at GO lines and where T-SQL starts a new statement without a separator
     * (e.g. "INSERT ... VALUES (...) SELECT ...", "DELETE ... \n DELETE ..."). DECLAREs become SETs,
     * their variables (upper case) go into declared.
     */
    static List<List<String>> split(List<String> toks, Set<String> declared)
    {
        List<List<String>> out = new ArrayList<>();
        List<String> cur = new ArrayList<>();
        String first = null, prev = null;
        int depth = 0, block = 0; // block: open BEGIN/CASE of an IF statement
        boolean values = false, main = false, lineStart = true, ifOpen = false;
        for (String t : toks)
        {
            if (blank(t))
            {
                lineStart |= t.indexOf('\n') >= 0;
                cur.add(t);
                continue;
            }
            String u = up(t);
            boolean inIf = "IF".equals(first) && depth == 0;
            if (inIf && ifOpen && (u.equals("BEGIN") || u.equals("CASE")))
                block++;
            boolean sep = depth == 0 && (t.equals(";") || (u.equals("GO") && lineStart)) && !(inIf && ifOpen);
            if (sep || (depth == 0 && first != null && (inIf ? !ifOpen && !u.equals("ELSE") : starts(u, first, prev, values, main))))
            {
                flush(out, cur, declared);
                cur = new ArrayList<>();
                first = null;
                if (sep)
                    continue;
            }
            if (t.equals("(")) depth++;
            else if (t.equals(")")) depth--;
            if (first == null)
            {
                first = u;
                values = false;
                main = !u.equals("WITH");
                ifOpen = u.equals("IF");
                block = 0;
            }
            else if (inIf && u.equals("ELSE") && block == 0)
                ifOpen = true;
            else if (inIf && u.equals("END") && --block == 0)
                ifOpen = false;
            else if (depth == 0 && u.equals("VALUES"))
                values = true;
            else if (depth == 0 && MAIN.contains(u))
                main = true;
            cur.add(t);
            prev = u;
            lineStart = false;
        }
        flush(out, cur, declared);
        return out;
    }

    static boolean starts(String u, String first, String prev, boolean values, boolean main)
    {
        boolean cont = CONTINUES.contains(prev) && (!prev.equals("ON") || DDL.contains(first)); // ON DELETE ...
        switch (u)
        {
            case "SELECT":
                return main && !cont && !(first.equals("INSERT") && !values);
            case "INSERT": case "UPDATE": case "DELETE": case "MERGE":
                return main && !cont && !Set.of("MERGE", "GRANT", "REVOKE", "DENY").contains(first);
            case "SET":
                return !cont && !Set.of("UPDATE", "MERGE", "WITH").contains(first) && !DDL.contains(first);
            case "DECLARE": case "EXEC": case "EXECUTE": case "PRINT": case "TRUNCATE": case "BEGIN":
            case "COMMIT": case "ROLLBACK": case "SAVE":
                return !cont && !DDL.contains(first);
            case "CREATE":
                return !cont;
            case "DROP": case "ALTER":
                return !cont && !first.equals("ALTER");
            default:
                return false;
        }
    }

    /** IF cond BEGIN a END [ELSE BEGIN b END]: cond, a and b (empty when absent). */
    static List<List<String>> ifParts(List<String> t)
    {
        List<List<String>> parts = new ArrayList<>();
        int i = next(t, -1) + 1, depth = 0;
        for (int k = i; k < t.size() && parts.isEmpty(); k++)
        {
            String u = up(t.get(k));
            if (u.equals("(")) depth++;
            else if (u.equals(")")) depth--;
            else if (depth == 0 && u.equals("BEGIN"))
            {
                parts.add(t.subList(i, k));
                i = k;
            }
        }
        while (parts.size() < 3 && i < t.size())
        {
            int block = 0, k = i;
            for (; k < t.size(); k++)
            {
                String u = up(t.get(k));
                if (u.equals("BEGIN") || u.equals("CASE")) block++;
                else if (u.equals("END") && --block == 0) break;
            }
            parts.add(t.subList(Math.min(i + 1, k), k));
            i = next(t, k);
            if (i < t.size() && up(t.get(i)).equals("ELSE"))
                i = next(t, i);
            else
                break;
        }
        while (parts.size() < 3)
            parts.add(List.of());
        return parts;
    }

    /**
     * SELECT @v = expr [FROM ...] (one variable) becomes SET @v = (SELECT TOP 1 expr FROM ...); no
     * row gives NULL (SQL Server would leave @v as it was).
     */
    static List<String> selectInto(List<String> t)
    {
        int v = next(t, next(t, -1)), eq = next(t, v), depth = 0, from = t.size();
        for (int k = eq + 1; k < t.size() && from == t.size(); k++)
            if (t.get(k).equals("(")) depth++;
            else if (t.get(k).equals(")")) depth--;
            else if (depth == 0 && t.get(k).equals(",")) return t;
            else if (depth == 0 && up(t.get(k)).equals("FROM")) from = k;
        String expr = String.join("", t.subList(eq + 1, from)), rest = String.join("", t.subList(from, t.size()));
        return tokens("SET " + t.get(v) + " = " + (rest.isBlank() ? expr : "(SELECT TOP 1 " + expr + " " + rest + ")"));
    }

    /** EXEC[UTE] proc [@name =] value, ... becomes CALL proc(value, ...), the values in the order given. */
    static List<String> exec(List<String> t)
    {
        int n = next(t, next(t, -1)), k = n;
        StringBuilder call = new StringBuilder("CALL ");
        for (; k < t.size() && !blank(t.get(k)); k++)
            call.append(t.get(k));
        call.append('(');
        int depth = 0;
        boolean argStart = true;
        for (k = next(t, k - 1); k < t.size(); k++)
        {
            String x = t.get(k);
            if (x.equals("(")) depth++;
            else if (x.equals(")")) depth--;
            if (argStart && x.startsWith("@") && next(t, k) < t.size() && t.get(next(t, k)).equals("="))
            {
                k = next(t, k);
                argStart = false;
                continue;
            }
            if (depth == 0 && x.equals(";"))
                break;
            argStart = depth == 0 && x.equals(",") || (argStart && blank(x));
            call.append(x);
        }
        return tokens(call.append(')').toString());
    }

    /** DATEADD/DATEDIFF taking a date as a number of days since 1900-01-01 (0, or DATEDIFF's result) as SQL Server does. */
    static List<String> dates(List<String> src)
    {
        List<String> t = new ArrayList<>(src);
        String zero = "TIMESTAMP '1900-01-01 00:00:00'";
        for (int i = t.size() - 1; i >= 0; i--)
        {
            String u = up(t.get(i));
            int o = next(t, i);
            if (!(u.equals("DATEADD") || u.equals("DATEDIFF")) || o >= t.size() || !t.get(o).equals("("))
                continue;
            int c = close(t, o), depth = 0;
            List<Integer> commas = new ArrayList<>();
            for (int k = o + 1; k < c; k++)
                if (t.get(k).equals("(")) depth++;
                else if (t.get(k).equals(")")) depth--;
                else if (depth == 0 && t.get(k).equals(",")) commas.add(k);
            if (commas.size() != 2)
                continue;
            for (int a : new int[] {commas.get(0), commas.get(1)})
            {
                int v = next(t, a), end = next(t, v);
                boolean date = u.equals("DATEDIFF") || a == commas.get(1);
                if (date && t.get(v).equals("0") && (end == c || end == commas.get(1)))
                    t.set(v, zero);
                else if (date && u.equals("DATEADD") && up(t.get(v)).equals("DATEDIFF"))
                {
                    t.set(v, "DATEADD(DAY, " + t.get(v));
                    t.set(c, ", " + zero + "))");
                }
            }
        }
        return t;
    }

    /**
     * CONVERT(type, value, style): to text, the value formatted in the style (MSSQL_FORMAT); to a
     * date type, the text parsed in the style (MSSQL_PARSE) and cast.
     */
    static List<String> styles(List<String> t)
    {
        for (int i = t.size() - 1; i >= 0; i--)
        {
            int o = next(t, i);
            if (!up(t.get(i)).equals("CONVERT") || o >= t.size() || !t.get(o).equals("("))
                continue;
            int c = close(t, o), depth = 0;
            List<Integer> commas = new ArrayList<>();
            for (int k = o + 1; k < c; k++)
                if (t.get(k).equals("(")) depth++;
                else if (t.get(k).equals(")")) depth--;
                else if (depth == 0 && t.get(k).equals(",")) commas.add(k);
            if (commas.size() != 2)
                continue;
            String type = String.join("", t.subList(o + 1, commas.get(0))).trim();
            boolean text = up(type).matches("N?(VAR)?CHAR.*");
            t.set(i, text ? "MSSQL_FORMAT" : "CAST(MSSQL_PARSE");
            for (int k = o + 1; k <= commas.get(0); k++)
                t.set(k, " ");
            if (!text)
                t.set(c, ") AS " + type + ")");
        }
        return t;
    }

    /**
     * OUTER APPLY (SELECT [TOP (1)] e1 AS c1, ... FROM rest) AS x, as Entity Framework writes it for
     * FirstOrDefault (H2 has no APPLY/LATERAL): dropped, and each x.ci becomes (SELECT TOP (1) ei FROM rest).
     */
    static List<String> apply(List<String> t)
    {
        for (int i = 0; i < t.size(); i++)
        {
            int a = next(t, i), o = next(t, a);
            if (!up(t.get(i)).equals("OUTER") || a >= t.size() || !up(t.get(a)).equals("APPLY") || o >= t.size() || !t.get(o).equals("("))
                continue;
            int c = close(t, o), x = next(t, c), s = next(t, o), from = -1, depth = 0;
            if (x < t.size() && up(t.get(x)).equals("AS"))
                x = next(t, x);
            if (x >= t.size() || !up(t.get(s)).equals("SELECT"))
                return t;
            int k = next(t, s);
            if (up(t.get(k)).equals("TOP"))
            {
                k = next(t, k); // TOP (1) or TOP 1
                k = next(t, t.get(k).equals("(") ? close(t, k) : k);
            }
            Map<String, String> cols = new HashMap<>();
            for (int e = k, j = k; j < c && from < 0; j++)
            {
                String u = up(t.get(j));
                if (u.equals("(")) depth++;
                else if (u.equals(")")) depth--;
                else if (depth == 0 && (u.equals(",") || u.equals("FROM")))
                {
                    int as = j - 1;
                    while (blank(t.get(as))) as--;
                    int kw = as - 1;
                    while (blank(t.get(kw))) kw--;
                    cols.put(name(t.get(as)).toLowerCase(Locale.ROOT), String.join("", t.subList(e, up(t.get(kw)).equals("AS") ? kw : as + 1)));
                    e = j + 1;
                    if (u.equals("FROM")) from = j;
                }
            }
            if (from < 0)
                return t;
            String rest = String.join("", t.subList(from, c)), alias = name(t.get(x)).toLowerCase(Locale.ROOT);
            StringBuilder b = new StringBuilder();
            for (int j = 0; j < t.size(); j++)
            {
                if (j >= i && j <= x)
                    continue;
                int d = next(t, j), col = next(t, d);
                if (isName(t.get(j)) && name(t.get(j)).toLowerCase(Locale.ROOT).equals(alias) && d < t.size() && t.get(d).equals(".")
                    && col < t.size() && cols.containsKey(name(t.get(col)).toLowerCase(Locale.ROOT)))
                {
                    b.append("(SELECT TOP (1) ").append(cols.get(name(t.get(col)).toLowerCase(Locale.ROOT))).append(' ').append(rest).append(')');
                    if (selectItem(t, j, col))
                        b.append(" AS ").append(t.get(col)); // keeps the column's name, as SQL Server does
                    j = col;
                }
                else
                    b.append(t.get(j));
            }
            return apply(tokens(b.toString()));
        }
        return t;
    }

    /** Whether t[i..j] is a whole item of a SELECT list, with no alias of its own. */
    static boolean selectItem(List<String> t, int i, int j)
    {
        int p = i - 1, n = next(t, j);
        while (p >= 0 && blank(t.get(p))) p--;
        if (p < 0 || !Set.of(",", "SELECT", "DISTINCT").contains(up(t.get(p))) || (n < t.size() && !Set.of(",", "FROM", ";").contains(up(t.get(n)))))
            return false;
        for (int k = p, depth = 0; k >= 0; k--)
        {
            String u = up(t.get(k));
            if (u.equals(")")) depth++;
            else if (u.equals("(") && depth-- == 0) return false;
            else if (depth == 0 && u.equals("SELECT")) return true;
            else if (depth == 0 && Set.of("FROM", "WHERE", "BY", "ON", "HAVING", "SET", "VALUES").contains(u)) return false;
        }
        return false;
    }

    /**
     * A statement with a derived table that refers to a table of an outer query (H2 can't see those
     * from a derived table), as Entity Framework nests projections: each (SELECT [TOP (n)] items
     * FROM (SELECT e1 AS c1, ... FROM rest) AS x) of it becomes (SELECT [TOP (n)] items FROM rest),
     * x.ci read as (ei); also at the top. Other statements are left as they are (all = false).
     */
    static List<String> flatten(List<String> t, boolean all)
    {
        for (int i = 0; i < t.size(); i++)
        {
            int o = next(t, i);
            if (!up(t.get(i)).equals("FROM") || o >= t.size() || !t.get(o).equals("(") || !up(t.get(next(t, o))).equals("SELECT"))
                continue;
            int c = close(t, o), x = next(t, c), open = -1;
            if (x < t.size() && up(t.get(x)).equals("AS"))
                x = next(t, x);
            for (int j = i - 1, depth = 0; j >= 0 && open < 0; j--)
                if (t.get(j).equals(")")) depth++;
                else if (t.get(j).equals("(") && depth-- == 0) open = j;
            if (x >= t.size() || !isName(t.get(x)) || !up(t.get(next(t, open))).equals("SELECT") || next(t, x) != (open < 0 ? t.size() : close(t, open)))
                continue;
            Set<String> declared = new HashSet<>();
            boolean outer = false;
            for (int j = o + 1; j < c; j++)
                if (up(t.get(j)).equals("AS") && next(t, j) < c)
                    declared.add(name(t.get(next(t, j))).toLowerCase(Locale.ROOT));
            for (int j = o + 1; j + 2 < c && !outer; j++)
                outer = isName(t.get(j)) && t.get(j + 1).equals(".") && !t.get(j - 1).equals(".") && !schemas.containsKey(name(t.get(j)).toLowerCase(Locale.ROOT))
                    && !declared.contains(name(t.get(j)).toLowerCase(Locale.ROOT));
            int s2 = next(t, o), from = -1, depth = 0;
            if (!(outer || all) || Set.of("TOP", "DISTINCT").contains(up(t.get(next(t, s2)))))
                continue;
            Map<String, String> cols = new HashMap<>();
            boolean plain = true;
            for (int e = next(t, s2), j = e; j < c && plain; j++)
            {
                String u = up(t.get(j));
                if (u.equals("(")) depth++;
                else if (u.equals(")")) depth--;
                else if (depth == 0 && Set.of("GROUP", "UNION", "HAVING", "ORDER", "EXCEPT", "INTERSECT").contains(u)) plain = false;
                else if (depth == 0 && from < 0 && (u.equals(",") || u.equals("FROM")))
                {
                    int as = j - 1;
                    while (blank(t.get(as))) as--;
                    int kw = as - 1;
                    while (blank(t.get(kw))) kw--;
                    cols.put(name(t.get(as)).toLowerCase(Locale.ROOT), String.join("", t.subList(e, up(t.get(kw)).equals("AS") ? kw : as + 1)));
                    e = j + 1;
                    if (u.equals("FROM")) from = j;
                }
            }
            if (!plain || from < 0)
                continue;
            if (!all)
                return flatten(t, true);
            String alias = name(t.get(x)).toLowerCase(Locale.ROOT);
            StringBuilder b = new StringBuilder(String.join("", t.subList(0, next(t, open) + 1)));
            for (int j = next(t, open) + 1; j < i; j++)
            {
                int d = next(t, j), col = next(t, d);
                if (isName(t.get(j)) && name(t.get(j)).toLowerCase(Locale.ROOT).equals(alias) && d < i && t.get(d).equals("."))
                {
                    String e = col < i ? cols.get(name(t.get(col)).toLowerCase(Locale.ROOT)) : null;
                    if (e == null)
                        return t;
                    b.append('(').append(e).append(')');
                    j = col;
                }
                else
                    b.append(t.get(j));
            }
            b.append(' ').append(String.join("", t.subList(from, c))).append(' ').append(open < 0 ? "" : String.join("", t.subList(close(t, open), t.size())));
            return flatten(tokens(b.toString()), true);
        }
        return t;
    }

    static void flush(List<List<String>> out, List<String> cur, Set<String> declared)
    {
        String w = word(cur, 0);
        if (w.equals("DECLARE"))
            declare(out, cur, declared);
        else if (!w.isEmpty())
            out.add(cur);
    }

    /** DECLARE @a type [= value], ... becomes SET @a = CAST(value AS type) per variable (H2 session variables). */
    static void declare(List<List<String>> out, List<String> t, Set<String> declared)
    {
        int i = next(t, -1) + 1;
        while (i < t.size())
        {
            int depth = 0, eq = -1, end = i;
            for (; end < t.size(); end++)
            {
                String x = t.get(end);
                if (x.equals("(")) depth++;
                else if (x.equals(")")) depth--;
                else if (depth == 0 && x.equals(",")) break;
                else if (depth == 0 && x.equals("=") && eq < 0) eq = end;
            }
            int v = next(t, i - 1), ty = next(t, v);
            if (ty < t.size() && up(t.get(ty)).equals("AS"))
                ty = next(t, ty);
            if (ty >= (eq < 0 ? end : eq))
                break; // no type: left for H2 to report
            String type = String.join("", t.subList(ty, eq < 0 ? end : eq)).trim();
            String value = eq < 0 ? "NULL" : String.join("", t.subList(eq + 1, end));
            if (up(type).matches("(SMALL)?DATE(TIME2?)?") && eq >= 0)
                value = "REPLACE(" + value + ", '/', '-')"; // SQL Server reads yyyy/MM/dd text as a date
            out.add(tokens("SET " + t.get(v) + " = CAST(" + value + " AS " + type + ")"));
            declared.add(up(t.get(v)));
            i = end + 1;
        }
    }

    /**
     * One statement to H2: INSERT without INTO, @@ROWCOUNT and friends, parameters (as typed '?'),
     * schema names in any case, database-qualified names (db.schema.table), COUNT and SUM typed as SQL Server types them.
     * A variable that is neither a parameter nor declared fails, as on SQL Server.
     */
    static Sql rewrite(List<String> t, Map<String, Session.Param> params, Set<String> declared, long rowCount, boolean inTran)
        throws SQLException
    {
        Sql q = new Sql();
        t = bits(styles(dates(apply(flatten(t, false)))));
        Map<Integer, Integer> closeCasts = new HashMap<>();
        int firstWord = next(t, -1);
        for (int i = 0; i < t.size(); i++)
        {
            String x = t.get(i), u = up(x);
            int n = next(t, i);
            String nx = n < t.size() ? up(t.get(n)) : "";
            if (i == firstWord && u.equals("INSERT") && !nx.equals("INTO"))
                x = x + " INTO";
            else if (u.startsWith("@@"))
                x = u.equals("@@ROWCOUNT") ? String.valueOf(rowCount) : u.equals("@@IDENTITY") ? "SCOPE_IDENTITY()"
                    : u.equals("@@TRANCOUNT") ? (inTran ? "1" : "0") : u.equals("@@ERROR") ? "0"
                    : u.equals("@@SPID") ? "51" : u.equals("@@VERSION") ? "'Microsoft SQL Server " + Session.VERSION + " (H2)'" : x;
            else if (x.startsWith("@") && params != null && params.containsKey(u))
            {
                Session.Param p = params.get(u);
                x = "CAST(? AS " + p.cast + ")";
                q.args.add(p.value);
            }
            else if (x.matches("'(1[89]|[2-9]\\d)\\d\\d/\\d\\d/\\d\\d( [0-9:.]+)?'"))
                x = x.replace('/', '-'); // a Gregorian date written yyyy/MM/dd, as SQL Server reads it
            else if (x.startsWith("@") && x.length() > 1 && !declared.contains(u))
                throw new SQLException("Must declare the scalar variable \"" + x + "\".", "42000", 137);
            else if (x.startsWith("@") && x.length() > 1)
                x = "@\"" + u.substring(1) + "\""; // a variable: quoted, as its name may be an H2 keyword (@from)
            else if (u.equals("SUM") && nx.equals("("))
                x = "MSSQL_SUM";
            else if (u.equals("COUNT_BIG"))
                x = "COUNT";
            else if (u.equals("CHARINDEX") && nx.equals("("))
                x = "MSSQL_CHARINDEX"; // case-insensitive, as under SQL Server's default collation
            else if (u.equals("COUNT") && nx.equals("("))
            {
                int end = close(t, n), over = next(t, end);
                if (over < t.size() && up(t.get(over)).equals("OVER") && next(t, over) < t.size() && t.get(next(t, over)).equals("("))
                    end = close(t, next(t, over));
                closeCasts.merge(end, 1, Integer::sum);
                x = "CAST(" + x;
            }
            else if (isName(x) && i + 2 < t.size() && t.get(i + 1).equals("."))
            {
                String exact = schemas.get(name(x).toLowerCase(Locale.ROOT));
                if (exact == null && i + 3 < t.size() && isName(t.get(i + 2)) && t.get(i + 3).equals(".")
                    && schemas.containsKey(name(t.get(i + 2)).toLowerCase(Locale.ROOT)))
                {
                    i++;
                    continue;
                }
                if (exact != null && !exact.equals(name(x)))
                    x = "\"" + exact + "\"";
            }
            q.text.append(x);
            for (int k = closeCasts.getOrDefault(i, 0); k > 0; k--)
                q.text.append(" AS INT)");
        }
        return q;
    }
}
