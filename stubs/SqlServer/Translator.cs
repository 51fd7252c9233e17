// Stand-in for Microsoft SQL Server: the TDS endpoint that the FenroRia code talks to, backed by PostgreSQL.
// Turns the statement forms the FenroRia code sends into PostgreSQL commands. Values never go into the
// SQL text: every value (bound by sp_executesql or written into an EXECUTE) becomes a parameter of
// unknown type, so that PostgreSQL coerces it to the type the function argument or column declares.
//   EXECUTE Name @A = @A, @B = 5, @C = True, @D = 'x''y', @E =   ->  SELECT * FROM "name"("a" => $1, ..., "e" => $5)
//   anything else                                                  ->  as it is, with @name replaced by $n
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

static class Translator
{
    static readonly Regex Execute = new Regex(@"^\s*EXEC(?:UTE)?\s+((?:\[?\w+\]?\.)*\[?\w+\]?)(.*)$",
        RegexOptions.Singleline | RegexOptions.IgnoreCase);

    public static NpgsqlCommand Translate(string text, Dictionary<string, object> bound, NpgsqlConnection pg)
    {
        var command = new NpgsqlCommand { Connection = pg };
        Match m = Execute.Match(text);
        if (m.Success)
        {
            string name = m.Groups[1].Value.Replace("[", "").Replace("]", "");
            if (name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) name = name.Substring(4);
            var arguments = new List<string>();
            foreach (var (argument, value) in ParseArguments(m.Groups[2].Value, bound))
            {
                arguments.Add(Identifier(argument) + " => $" + (arguments.Count + 1));
                Add(command, value);
            }
            command.CommandText = "SELECT * FROM " + Identifier(name) + "(" + string.Join(", ", arguments) + ")";
        }
        else command.CommandText = ReplaceParameters(text, bound, command);
        return command;
    }

    // Folds to lower case as PostgreSQL does with unquoted names, then quotes (so that keywords work too).
    static string Identifier(string name)
    {
        var sb = new StringBuilder("\"");
        foreach (char c in name) sb.Append(c >= 'A' && c <= 'Z' ? (char)(c + 32) : c);
        return sb.Append('"').ToString();
    }

    static void Add(NpgsqlCommand command, object value)
    {
        command.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = (object)Text(value) ?? DBNull.Value });
    }

    // The text form PostgreSQL reads for each value type of the SqlClient parameters.
    static string Text(object value)
    {
        switch (value)
        {
            case null: case DBNull: return null;
            case bool b: return b ? "true" : "false";
            case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            case DateTimeOffset d: return d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture);
            case byte[] b: return "\\x" + Convert.ToHexString(b);
            case double d: return d.ToString("R", CultureInfo.InvariantCulture);
            case float f: return f.ToString("R", CultureInfo.InvariantCulture);
            case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
            default: return value.ToString();
        }
    }

    // "@A = @A, @B = 5, @C = True, @D = 'text', @E = " -> (a, bound value), (b, "5"), (c, "true"), (d, "text"), (e, null)
    static List<(string, object)> ParseArguments(string s, Dictionary<string, object> bound)
    {
        var result = new List<(string, object)>();
        int i = 0;
        void SkipSpace() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
        string Word() { int start = i; while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++; return s.Substring(start, i - start); }
        Exception Syntax() => new FormatException("Incorrect syntax near '" + s.Substring(Math.Min(i, s.Length)).Trim() + "' in the EXECUTE arguments.");

        SkipSpace();
        while (i < s.Length && s[i] != ';')
        {
            if (s[i] != '@') throw Syntax();
            i++;
            string name = Word();
            SkipSpace();
            if (name.Length == 0 || i >= s.Length || s[i] != '=') throw Syntax();
            i++;
            SkipSpace();
            object value;
            if (i >= s.Length || s[i] == ',' || s[i] == ';') value = null; // empty: NULL
            else if (s[i] == '@')
            {
                i++;
                string variable = "@" + Word();
                if (!bound.TryGetValue(variable, out value)) throw new ArgumentException("Must declare the scalar variable \"" + variable + "\".");
            }
            else if (s[i] == '\'' || ((s[i] == 'N' || s[i] == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
            {
                if (s[i] != '\'') i++;
                var sb = new StringBuilder();
                for (i++; ; i++)
                {
                    if (i >= s.Length) throw new FormatException("Unclosed quotation mark in the EXECUTE arguments.");
                    if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i++; } else { i++; break; } }
                    else sb.Append(s[i]);
                }
                value = sb.ToString();
            }
            else // a number, True/False, NULL, or any other bare word up to the next comma
            {
                int start = i;
                while (i < s.Length && s[i] != ',' && s[i] != ';') i++;
                string word = s.Substring(start, i - start).Trim();
                value = word.Equals("true", StringComparison.OrdinalIgnoreCase) ? "true"
                    : word.Equals("false", StringComparison.OrdinalIgnoreCase) ? "false"
                    : word.Equals("null", StringComparison.OrdinalIgnoreCase) ? null : word;
            }
            result.Add((name, value));
            SkipSpace();
            if (i < s.Length && s[i] == ',') { i++; SkipSpace(); }
            else if (i < s.Length && s[i] != ';') throw Syntax();
        }
        if (i < s.Length && s.Substring(i + 1).Trim().Length > 0) throw Syntax();
        return result;
    }

    // Replaces @name (outside quotes and comments; not @@name) by $n, binding each name once.
    static string ReplaceParameters(string text, Dictionary<string, object> bound, NpgsqlCommand command)
    {
        var numbers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        var sb = new StringBuilder();
        for (int i = 0; i < text.Length;)
        {
            char c = text[i];
            int end = i + 1;
            if (c == '\'' || c == '"') // quoted string or identifier, doubled quotes inside
            {
                while (end < text.Length && !(text[end] == c && (end + 1 >= text.Length || text[end + 1] != c))) end += text[end] == c ? 2 : 1;
                end = Math.Min(end + 1, text.Length);
            }
            else if (c == '-' && end < text.Length && text[end] == '-')
            {
                while (end < text.Length && text[end] != '\n') end++;
            }
            else if (c == '$' && Regex.Match(text.Substring(i), @"^\$\w*\$") is { Success: true } tag) // dollar-quoted body
            {
                int close = text.IndexOf(tag.Value, i + tag.Length, StringComparison.Ordinal);
                end = close < 0 ? text.Length : close + tag.Length;
            }
            else if (c == '@' && end < text.Length && text[end] == '@')
            {
                while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_' || text[end] == '@')) end++;
            }
            else if (c == '@' && end < text.Length && (char.IsLetter(text[end]) || text[end] == '_'))
            {
                while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) end++;
                string name = text.Substring(i, end - i);
                if (!bound.TryGetValue(name, out object value)) throw new ArgumentException("Must declare the scalar variable \"" + name + "\".");
                if (!numbers.TryGetValue(name, out int n))
                {
                    numbers[name] = n = numbers.Count + 1;
                    Add(command, value);
                }
                sb.Append('$').Append(n);
                i = end;
                continue;
            }
            sb.Append(text, i, end - i);
            i = end;
        }
        return sb.ToString();
    }
}
