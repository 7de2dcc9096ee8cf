// Part of the SQL Server stand-in: turns the T-SQL that LINQ to SQL (SQL Server Compact mode) and the code emit into SQLite's dialect,
// creates the database from the schema file AccountsDB.sql, and runs its stored procedures' bodies for EXEC.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class TSqlTranslator
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string NewGuid = "(lower(hex(randomblob(4))) || '-' || lower(hex(randomblob(2))) || '-4' || substr(lower(hex(randomblob(2))), 2) || '-' || substr('89ab', 1 + (abs(random()) % 4), 1) || substr(lower(hex(randomblob(2))), 2) || '-' || lower(hex(randomblob(6))))";
        private static string[] schema;

        private static string[] Schema
        {
            get
            {
                if (schema == null)
                    schema = Regex.Split(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AccountsDB.sql")), @"^\s*GO\s*$", RegexOptions.Multiline)
                        .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                return schema;
            }
        }

        public static void CreateDatabase(SqliteConnection connection)
        {
            foreach (string statement in Schema.Where(s => Regex.IsMatch(s, @"^(--[^\n]*\n\s*)*CREATE\s+TABLE", Options)))
            {
                string sql = Regex.Replace(statement, @"\bBigInt\s+NOT\s+NULL\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", Options);
                sql = Regex.Replace(sql, @"\bNEWID\s*\(\s*\)", NewGuid, Options);
                sql = Regex.Replace(ToSqlite(sql), @"\b(NVarChar\s*\(\s*\d+\s*\)|NVarChar|NText)(?!\w)", "$1 COLLATE NOCASE", Options);
                Run(connection, sql);
            }
        }

        private static void Run(SqliteConnection connection, string sql)
        {
            using (var command = new SqliteCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        public static T Execute<T>(SqliteCommand command, string text, SqlCeParameterCollection parameters, Func<SqliteCommand, T> run)
        {
            Match exec = Regex.Match(text, @"^\s*EXEC\s+(@\w+)\s*=\s*(?:\[dbo\]\.)?\[?(\w+)\]?(.*)$", Options);
            if (exec.Success)
                return (T)(object)ExecuteProcedure(command, exec, parameters);
            command.CommandText = ToSqlite(text);
            command.Parameters.Clear();
            foreach (DbParameter parameter in parameters)
                command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
            return run(command);
        }

        /// <summary>Runs the procedure's body from the schema with the call's arguments; its RETURN @@ROWCOUNT gives the rows changed.</summary>
        private static int ExecuteProcedure(SqliteCommand command, Match exec, SqlCeParameterCollection parameters)
        {
            string name = exec.Groups[2].Value;
            string procedure = Schema.FirstOrDefault(s => Regex.IsMatch(s, @"CREATE\s+PROCEDURE\s+(\[dbo\]\.)?\[?" + name + @"\b", Options));
            if (procedure == null)
                throw new SqliteException("Could not find stored procedure '" + name + "'.");
            string body = Regex.Match(procedure, @"\bAS\s+BEGIN(.*)\bEND\s*$", Options).Groups[1].Value;
            bool returnsRowCount = Regex.IsMatch(body, @"RETURN\s+@@ROWCOUNT", Options);
            body = Regex.Replace(body, @"RETURN\s+@@ROWCOUNT", "", Options);
            using (var call = new SqliteCommand(ToSqlite(body), command.Connection, command.Transaction))
            {
                foreach (Match argument in Regex.Matches(exec.Groups[3].Value, @"(@\w+)\s*=\s*(@\w+)"))
                    call.Parameters.Add(new SqliteParameter(argument.Groups[1].Value, parameters[argument.Groups[2].Value].Value));
                int rows = call.ExecuteNonQuery();
                int result = returnsRowCount ? rows : 0;
                parameters[exec.Groups[1].Value].Value = result;
                return result;
            }
        }

        public static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\[dbo\]\.", "", Options);
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "", Options);
            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*BigInt\s*,\s*@@IDENTITY\s*\)", "last_insert_rowid()", Options);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now', 'localtime')", Options);
            // CONVERT's optional third style argument is dropped here, while SQL Server uses it to
            // choose the date or number format of the result.
            sql = ReplaceCalls(sql, "CONVERT", a => "CAST(" + a[1] + " AS " + a[0] + ")");
            sql = ReplaceCalls(sql, "LEN", a => "length(" + a[0] + ")");
            // CHARINDEX's optional third start-position argument is ignored here, unlike SQL
            // Server, which begins the search at that position.
            sql = ReplaceCalls(sql, "CHARINDEX", a => "instr(" + a[1] + ", " + a[0] + ")");
            sql = ReplaceCalls(sql, "DATEADD", a => "datetime(" + a[2] + ", (" + a[1] + ") || ' " + DatePart(a[0], 0) + "')");
            sql = ReplaceCalls(sql, "DATEPART", a => "CAST(strftime('" + DatePart(a[0], 1) + "', " + a[1] + ") AS INTEGER)");
            // CONTAINS, a full-text search predicate in SQL Server, becomes a plain substring LIKE
            // match here.
            sql = ReplaceCalls(sql, "CONTAINS", a => a[0] + " LIKE '%' || " + a[1] + " || '%'");
            return MoveTopToLimit(sql);
        }

        /// <summary>T-SQL date parts: SQLite's datetime() modifier unit and strftime() format.</summary>
        private static readonly Dictionary<string, string[]> DateParts = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "YEAR", new[] { "years", "%Y" } },
            { "MONTH", new[] { "months", "%m" } },
            { "DAY", new[] { "days", "%d" } },
            { "HOUR", new[] { "hours", "%H" } },
            { "MINUTE", new[] { "minutes", "%M" } },
            { "SECOND", new[] { "seconds", "%S" } },
        };

        /// <summary>
        /// Only the six full date-part names in DateParts are accepted. SQL Server also takes
        /// abbreviations such as dd or yy and parts such as week or quarter, and those throw
        /// NotSupportedException here.
        /// </summary>
        private static string DatePart(string part, int form)
        {
            string[] forms;
            if (!DateParts.TryGetValue(part.Trim(), out forms))
                throw new NotSupportedException("Date part " + part);
            return forms[form];
        }

        /// <summary>Rewrites each call of the function, innermost first, from its top-level arguments.</summary>
        private static string ReplaceCalls(string sql, string function, Func<string[], string> rewrite)
        {
            var call = new Regex(@"(?<![\w\]])" + function + @"\s*\(", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            for (Match m = call.Match(sql); m.Success; m = call.Match(sql))
            {
                int end;
                var arguments = Arguments(sql, m.Index + m.Length, out end);
                sql = sql.Substring(0, m.Index) + rewrite(arguments.ToArray()) + sql.Substring(end + 1);
            }
            return sql;
        }

        private static List<string> Arguments(string sql, int start, out int end)
        {
            var arguments = new List<string>();
            int depth = 0, from = start;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') i = sql.IndexOf('\'', i + 1);
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0)
                {
                    arguments.Add(sql.Substring(from, i - from).Trim());
                    end = i;
                    return arguments;
                }
                else if (c == ',' && depth == 0)
                {
                    arguments.Add(sql.Substring(from, i - from).Trim());
                    from = i + 1;
                }
            }
            throw new ArgumentException("Unbalanced parentheses in: " + sql);
        }

        /// <summary>SELECT TOP (n) … becomes SELECT … LIMIT n at the end of the same (sub)query.</summary>
        private static string MoveTopToLimit(string sql)
        {
            var top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+|@\w+)\s*\)?", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            for (Match m = top.Match(sql); m.Success; m = top.Match(sql))
            {
                int depth = 0, end = sql.Length;
                for (int i = m.Index + m.Length; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') i = sql.IndexOf('\'', i + 1);
                    else if (c == '(') depth++;
                    else if (c == ')' && depth-- == 0) { end = i; break; }
                }
                sql = sql.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + sql.Substring(m.Index + m.Length, end - m.Index - m.Length)
                    + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
            }
            return sql;
        }
    }
}
