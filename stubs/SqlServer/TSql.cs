// Stand-in for the restaurant's back-office SQL Server (part of the RestaurantBiz test setup):
// runs the T-SQL that the app sends on a SQLite database, translating just what the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>A SQL Server error (number and message), sent to the client as an ERROR token.</summary>
    public class TSqlError : Exception
    {
        public int Number { get; }
        public TSqlError(int number, string message) : base(message) { Number = number; }
    }

    /// <summary>What one statement answers: a result set (Columns != null) and/or a row count (-1: none).</summary>
    public class Result
    {
        public string[] Columns;
        public List<string[]> Rows = new List<string[]>();
        public long Count = -1;
        public ushort CurCmd;   // TDS DONE CurCmd: 0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update
    }

    /// <summary>Runs T-SQL batches and stored procedures on one SQLite connection (one per client session).</summary>
    public class TSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static readonly Regex CreateProc = new Regex(
            @"^\s*create\s+proc(?:edure)?\s*(?<name>(?:\[?dbo\]?\s*\.\s*)?\[?\w+\]?)(?<params>.*?)\bas\b(?<body>.*)$", I);
        static readonly Regex DropProc = new Regex(@"^\s*drop\s+proc(?:edure)?\s+(?<name>(?:\[?dbo\]?\s*\.\s*)?\[?\w+\]?)\s*$", I);

        // T-SQL -> SQLite, applied outside string literals (after [name] -> "name").
        static readonly (string Pattern, string Replacement)[] Rules =
        {
            (@"(\bdbo|""dbo"")\s*\.\s*", ""),
            (@"\bisnull\s*\(", "ifnull("),
            (@"\bgetdate\s*\(\s*\)", "datetime('now','localtime')"),
            (@"\bscope_identity\s*\(\s*\)", "last_insert_rowid()"),
            (@"\bon\s+""primary""", ""),
            (@"""?\bint\b""?\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)\s*(not\s+null\s+)?primary\s+key", "INTEGER PRIMARY KEY AUTOINCREMENT"),
        };

        readonly SqliteConnection db;
        Dictionary<string, object> args = new Dictionary<string, object>();   // "@name" (lower case) -> value
        List<Result> results;

        public TSql(SqliteConnection db)
        {
            this.db = db;
            Sqlite("CREATE TABLE IF NOT EXISTS StandInProcedures(name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)");
        }

        /// <summary>Runs a batch (statements separated by ';'; CREATE PROCEDURE takes the whole batch).</summary>
        public void RunBatch(string text, List<Result> output)
        {
            results = output;
            args = new Dictionary<string, object>();
            var create = CreateProc.Match(text);
            if (!create.Success) { Run(text); return; }
            string name = ProcName(create.Groups["name"].Value);
            if (Sqlite("SELECT count(*) FROM StandInProcedures WHERE name = @n", name) != "0")
                throw new TSqlError(2714, $"There is already an object named '{name}' in the database.");
            var names = Regex.Matches(create.Groups["params"].Value, @"@\w+").Select(m => m.Value.ToLowerInvariant());
            Sqlite("INSERT INTO StandInProcedures VALUES(@n, @p, @b)", name, string.Join(",", names), create.Groups["body"].Value);
            output.Add(new Result());
        }

        /// <summary>Runs a stored procedure; parameters are matched to its declared ones case-insensitively.</summary>
        public void RunProc(string procName, IDictionary<string, string> passed, List<Result> output)
        {
            string name = ProcName(procName);
            string declared = Sqlite("SELECT params FROM StandInProcedures WHERE name = @n", name);
            if (declared == null) throw new TSqlError(2812, $"Could not find stored procedure '{name}'.");
            var procArgs = declared.Split(',', StringSplitOptions.RemoveEmptyEntries).ToDictionary(p => p, p => (object)DBNull.Value);
            foreach (var p in passed)
            {
                string key = (p.Key.StartsWith("@") ? p.Key : "@" + p.Key).ToLowerInvariant();
                if (!procArgs.ContainsKey(key)) throw new TSqlError(8145, $"{p.Key} is not a parameter for procedure {name}.");
                procArgs[key] = (object)p.Value ?? DBNull.Value;
            }
            string body = Sqlite("SELECT body FROM StandInProcedures WHERE name = @n", name);
            results = output;
            args = procArgs;
            Run(body);
        }

        static string ProcName(string name) => Regex.Match(name, @"\w+(?=\W*$)").Value;

        // Statements in order: BEGIN ... END blocks, IF (...) BEGIN ... END [ELSE IF ... | ELSE BEGIN ... END], plain statements up to ';'.
        void Run(string s)
        {
            int i = 0;
            while (true)
            {
                var (at, word) = Words(s, i).FirstOrDefault();
                if (word == null) return;
                if (word == ";") { i = at + 1; continue; }
                if (word == "begin")
                {
                    int end = MatchEnd(s, at + 5);
                    Run(s.Substring(at + 5, end - at - 5));
                    i = end + 3;
                }
                else if (word == "if") i = RunIf(s, at + 2, true);
                else
                {
                    var semi = Words(s, at).FirstOrDefault(t => t.Word == ";");
                    int e = semi.Word == null ? s.Length : semi.At;
                    Statement(s.Substring(at, e - at));
                    i = e;
                }
            }
        }

        // Runs the IF statement whose condition starts at i (its chosen branch only when run); returns where it ends.
        int RunIf(string s, int i, bool run)
        {
            var begin = Words(s, i).FirstOrDefault(t => t.Word == "begin");
            if (begin.Word == null) throw new TSqlError(102, "Incorrect syntax near 'IF': BEGIN expected.");
            bool yes = run && Condition(s.Substring(i, begin.At - i));
            int end = MatchEnd(s, begin.At + 5);
            if (yes) Run(s.Substring(begin.At + 5, end - begin.At - 5));
            var next = Words(s, end + 3).FirstOrDefault();
            if (next.Word != "else") return end + 3;
            var (at, word) = Words(s, next.At + 4).FirstOrDefault();
            if (word == "if") return RunIf(s, at + 2, run && !yes);
            if (word != "begin") throw new TSqlError(102, "Incorrect syntax near 'ELSE': BEGIN expected.");
            end = MatchEnd(s, at + 5);
            if (run && !yes) Run(s.Substring(at + 5, end - at - 5));
            return end + 3;
        }

        // Position of the END that closes the block opened before i (CASE ... END nests too).
        static int MatchEnd(string s, int i)
        {
            int depth = 1;
            foreach (var (at, word) in Words(s, i))
            {
                if (word == "begin" || word == "case") depth++;
                else if (word == "end" && --depth == 0) return at;
            }
            throw new TSqlError(102, "Incorrect syntax: BEGIN without END.");
        }

        // The words (lower case) and ';' of s from i on, skipping string literals, quoted names and -- comments.
        static IEnumerable<(int At, string Word)> Words(string s, int i)
        {
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    i = s.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (i < 0) yield break;
                    i++;
                }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    i = s.IndexOf('\n', i);
                    if (i < 0) yield break;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    int j = i;
                    while (j < s.Length && (char.IsLetterOrDigit(s[j]) || "_@#$".IndexOf(s[j]) >= 0)) j++;
                    yield return (i, s.Substring(i, j - i).ToLowerInvariant());
                    i = j;
                }
                else
                {
                    if (c == ';') yield return (i, ";");
                    i++;
                }
            }
        }

        bool Condition(string cond) => Query("SELECT CASE WHEN " + Translate(cond, false) + " THEN 1 ELSE 0 END").Rows[0][0] == "1";

        void Statement(string stmt)
        {
            var drop = DropProc.Match(stmt);
            if (drop.Success)
            {
                string name = ProcName(drop.Groups["name"].Value);
                if (Sqlite("SELECT count(*) FROM StandInProcedures WHERE name = @n", name) == "0")
                    throw new TSqlError(3701, $"Cannot drop the procedure '{name}', because it does not exist or you do not have permission.");
                Sqlite("DELETE FROM StandInProcedures WHERE name = @n", name);
                results.Add(new Result());
                return;
            }
            string first = Words(stmt, 0).First().Word;
            var result = Query(Translate(stmt, first == "create"));
            if (result.Columns != null) result.CurCmd = 0xC1;
            else if (first == "insert" || first == "update" || first == "delete")
                result.CurCmd = first == "insert" ? (ushort)0xC3 : first == "delete" ? (ushort)0xC4 : (ushort)0xC5;
            else result.Count = -1;
            results.Add(result);
        }

        // Runs one SQLite statement with the current parameters: its result set, or its rows affected.
        Result Query(string sql)
        {
            try
            {
                using (var cmd = db.CreateCommand())
                {
                    cmd.CommandText = sql;
                    foreach (var a in args) cmd.Parameters.AddWithValue(a.Key, a.Value);
                    using (var reader = cmd.ExecuteReader())
                    {
                        var result = new Result();
                        if (reader.FieldCount > 0)
                            result.Columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                        while (reader.Read())
                            result.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(k => reader.IsDBNull(k) ? null : reader.GetString(k)).ToArray());
                        result.Count = result.Columns != null ? result.Rows.Count : reader.RecordsAffected;
                        return result;
                    }
                }
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException)
            {
                string m = e.Message;
                int number = m.Contains("no such table") ? 208 : m.Contains("no such column") ? 207
                    : m.Contains("syntax error") ? 102 : m.Contains("Must add values") ? 137 : 50000;
                throw new TSqlError(number, m);
            }
        }

        // T-SQL -> SQLite outside string literals: [names], dbo., isnull, getdate, SCOPE_IDENTITY, ON [PRIMARY],
        // int IDENTITY(1,1) PRIMARY KEY, @Params in lower case; in CREATE TABLE, (n)varchar/(n)char compare case-insensitively.
        static string Translate(string sql, bool createTable)
        {
            var sb = new StringBuilder();
            foreach (Match part in Regex.Matches(sql, @"'(?:[^']|'')*'?|[^']+"))
            {
                if (part.Value[0] == '\'') { sb.Append(part.Value); continue; }
                string s = Regex.Replace(part.Value, @"\[([^\]]*)\]", "\"$1\"");
                foreach (var (pattern, replacement) in Rules) s = Regex.Replace(s, pattern, replacement, I);
                if (createTable) s = Regex.Replace(s, @"""?\bn?(var)?char\b""?\s*\(\s*\d+\s*\)", "$0 COLLATE NOCASE", I);
                sb.Append(Regex.Replace(s, @"@\w+", m => m.Value.ToLowerInvariant()));
            }
            return sb.ToString();
        }

        // A statement on the procedure table (parameters @n, @p, @b): the first column of its first row.
        string Sqlite(string sql, params string[] values)
        {
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int k = 0; k < values.Length; k++) cmd.Parameters.AddWithValue("@" + "npb"[k], values[k]);
                return cmd.ExecuteScalar()?.ToString();
            }
        }
    }
}
