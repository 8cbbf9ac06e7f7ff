// Part of the SQL Server stand-in: rewrites the T-SQL that EF and the program send into PostgreSQL just before
// each command runs. Only the forms that the program's queries are seen to send are translated.
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public class TSqlToPostgres : IDbCommandInterceptor
    {
        static readonly string[][] DdlTypes =
        {
            new[] { @"\[uniqueidentifier\]", "uuid" },
            new[] { @"\[n?varchar\]\(max\)", "text" },
            new[] { @"\[n?varchar\]\((\d+)\)", "varchar($1)" },
            new[] { @"\[bit\]", "boolean" },
            new[] { @"\[datetime2?\]", "timestamp" },
            new[] { @"\[time\]", "interval" },
            new[] { @"\[float\]", "double precision" },
            new[] { @"\[real\]", "real" },
            new[] { @"\[varbinary\]\(max\)", "bytea" },
            new[] { @"\[tinyint\]", "smallint" },
            new[] { @"\[(smallint|int|bigint)\]", "$1" },
            new[] { @"\[decimal\]\((\d+), ?(\d+)\)", "numeric($1, $2)" },
        };

        public static string Translate(string sql)
        {
            foreach (string[] t in DdlTypes)
                sql = Regex.Replace(sql, t[0], t[1], RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(\[[^\]]+\]\.)?\[dbo\]\.\[([^\]]+)\]", "\"dbo\".\"$2\"");
            sql = Regex.Replace(sql, @"\[([^\]]+)\]", "\"$1\"");
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"\bWHERE\s+ID\s*=", "WHERE \"ID\"=");
            sql = Regex.Replace(sql, @"\b(WHERE|AND)\s+([A-Za-z_]\w*)\s+(=|<>|!=|<=|>=|<|>|Like)\s+@p", "$1 \"$2\" $3 @p");
            sql = Regex.Replace(sql, @"\bINSERT(?!\s+INTO\b)\s+", "INSERT INTO ", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<!ON )\bDELETE(?!\s+FROM\b)\s+", "DELETE FROM ", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bAS bit\)", "AS boolean)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bAS uniqueidentifier\)", "AS uuid)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bLEN\(", "LENGTH(");
            sql = Regex.Replace(sql, @"\bSysDateTime\(\)", "LOCALTIMESTAMP", RegexOptions.IgnoreCase);
            sql = Top(sql);
            sql = Apply(sql);
            sql = DatePart(sql);
            return sql;
        }

        // DATEPART (year, x) → CAST(DATE_PART('year', x) AS int).
        static string DatePart(string sql)
        {
            Match m;
            // The CAST is there because SQL Server's DATEPART gives an int while PostgreSQL's
            // DATE_PART gives double precision.
            while ((m = Regex.Match(sql, @"\bDATEPART\s*\((\w+),\s*")).Success)
            {
                int close = ScopeEnd(sql, m.Index + m.Length);
                sql = sql.Substring(0, close) + ") AS int" + sql.Substring(close);
                sql = sql.Substring(0, m.Index) + "CAST(DATE_PART('" + m.Groups[1].Value + "', " + sql.Substring(m.Index + m.Length);
            }
            return sql;
        }

        // SELECT TOP (n) … → SELECT … LIMIT n, at the end of that SELECT's own level of parentheses.
        static string Top(string sql)
        {
            Match m;
            while ((m = Regex.Match(sql, @"\bSELECT\s+(DISTINCT\s+)?TOP \(([^)]+)\)\s*", RegexOptions.IgnoreCase)).Success)
            {
                int end = ScopeEnd(sql, m.Index + m.Length);
                sql = sql.Substring(0, end) + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(m.Index + m.Length);
            }
            return sql;
        }

        // OUTER APPLY (…) AS x → LEFT JOIN LATERAL (…) AS x ON TRUE; CROSS APPLY → CROSS JOIN LATERAL.
        static string Apply(string sql)
        {
            sql = Regex.Replace(sql, @"\bCROSS APPLY\b", "CROSS JOIN LATERAL");
            Match m;
            while ((m = Regex.Match(sql, @"\bOUTER APPLY\s*\(")).Success)
            {
                int close = ScopeEnd(sql, m.Index + m.Length);
                Match alias = Regex.Match(sql.Substring(close + 1), @"^\s*AS\s+""[^""]+""");
                int at = close + 1 + alias.Length;
                sql = sql.Substring(0, at) + " ON TRUE" + sql.Substring(at);
                sql = sql.Substring(0, m.Index) + "LEFT JOIN LATERAL (" + sql.Substring(m.Index + m.Length);
            }
            return sql;
        }

        // Index of the ')' that closes the level that `from` is in, or the end of the text.
        static int ScopeEnd(string sql, int from)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = from; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
            }
            return sql.Length;
        }

        static void Rewrite(DbCommand command)
        {
            command.CommandText = Translate(command.CommandText);
        }

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { Rewrite(command); }
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { }
        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) { Rewrite(command); }
        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) { }
        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { Rewrite(command); }
        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { }
    }
}
