// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: no public counterpart; evaluates the query language of WorkItemStore.Query
// (and of the test management queries): SELECT ... FROM <source> [WHERE <condition>] [ORDER BY <field> [ASC|DESC], ...].
// Conditions: AND, OR, NOT, parentheses; = <> < > <= >= against 'text', numbers, @Today [- n], @Me, @<context key>; [NOT] IN (...), [NOT] CONTAINS, [NOT] UNDER.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    internal sealed class WiqlQuery
    {
        private static readonly Regex m_Token = new Regex(@"\s*(\[[^\]]*\]|'(?:[^']|'')*'|@\w+|\d+(?:\.\d+)?|<>|<=|>=|[=<>(),+*-]|[A-Za-z_][\w.]*)", RegexOptions.Compiled);

        private readonly List<string> m_Tokens = new List<string>();
        private readonly IDictionary m_Context;
        private int m_Position;

        private WiqlQuery(string query, IDictionary context)
        {
            m_Context = context;
            var position = 0;
            while (position < query.Length && query.Substring(position).Trim().Length > 0)
            {
                var match = m_Token.Match(query, position);
                if (!match.Success || match.Index != position)
                {
                    throw new ArgumentException("TF51005: The query references a field or token that does not exist near: " + query.Substring(position).Trim());
                }
                m_Tokens.Add(match.Groups[1].Value);
                position += match.Length;
            }
        }

        // Rows of 'source' that match the query, in the query's order; 'field' gives a row's value of a field name.
        internal static List<T> Run<T>(string query, IDictionary context, string source, IEnumerable<T> rows, Func<T, string, object> field)
        {
            var parser = new WiqlQuery(query, context);
            parser.Expect("SELECT");
            // The column list is skipped without any check here. In WIQL it picks the display
            // fields, and a name that is not a field is rejected.
            while (!parser.IsKeyword("FROM"))
            {
                parser.Next();
            }
            parser.Next();
            var from = parser.Next();
            if (!string.Equals(from, source, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("TF51006: The query can only select from " + source + ", not " + from);
            }
            Func<Func<string, object>, bool> condition = values => true;
            if (parser.IsKeyword("WHERE"))
            {
                parser.Next();
                condition = parser.ParseOr();
            }
            var order = new List<KeyValuePair<string, bool>>();
            if (parser.IsKeyword("ORDER"))
            {
                parser.Next();
                parser.Expect("BY");
                do
                {
                    var name = parser.ParseField();
                    var descending = parser.IsKeyword("DESC");
                    if (descending || parser.IsKeyword("ASC"))
                    {
                        parser.Next();
                    }
                    order.Add(new KeyValuePair<string, bool>(name, descending));
                }
                while (parser.Accept(","));
            }
            // WIQL's trailing ASOF clause is not parsed, so here it is reported as an unexpected
            // token.
            if (parser.m_Position < parser.m_Tokens.Count)
            {
                throw new ArgumentException("TF51005: Unexpected '" + parser.m_Tokens[parser.m_Position] + "' in the query");
            }
            var result = rows.Where(row => condition(name => field(row, name))).ToList();
            return result.OrderBy(row => row, Comparer<T>.Create((a, b) =>
            {
                foreach (var key in order)
                {
                    var compared = Compare(field(a, key.Key), field(b, key.Key));
                    if (compared != 0)
                    {
                        return key.Value ? -compared : compared;
                    }
                }
                return 0;
            })).ToList();
        }

        private Func<Func<string, object>, bool> ParseOr()
        {
            var left = ParseAnd();
            while (Accept("OR"))
            {
                var first = left;
                var second = ParseAnd();
                left = values => first(values) || second(values);
            }
            return left;
        }

        private Func<Func<string, object>, bool> ParseAnd()
        {
            var left = ParseUnary();
            while (Accept("AND"))
            {
                var first = left;
                var second = ParseUnary();
                left = values => first(values) && second(values);
            }
            return left;
        }

        private Func<Func<string, object>, bool> ParseUnary()
        {
            if (Accept("NOT"))
            {
                var inner = ParseUnary();
                return values => !inner(values);
            }
            if (Accept("("))
            {
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            var name = ParseField();
            var negate = Accept("NOT");
            Func<object, bool> test;
            if (Accept("IN"))
            {
                Expect("(");
                var list = new List<object> { ParseValue() };
                while (Accept(","))
                {
                    list.Add(ParseValue());
                }
                Expect(")");
                test = value => list.Any(item => Compare(value, item) == 0);
            }
            else if (Accept("CONTAINS"))
            {
                var text = Convert.ToString(ParseValue(), CultureInfo.InvariantCulture);
                test = value => Convert.ToString(value, CultureInfo.InvariantCulture).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            else if (Accept("UNDER"))
            {
                var path = Convert.ToString(ParseValue(), CultureInfo.InvariantCulture);
                test = value =>
                {
                    var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return string.Equals(text, path, StringComparison.OrdinalIgnoreCase) || text.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase);
                };
            }
            else
            {
                // WIQL operators such as EVER and IN GROUP are not handled here. IN GROUP fails at
                // Expect("("), and EVER falls through to the unknown-operator error.
                var op = Next();
                var right = ParseValue();
                switch (op)
                {
                    case "=": test = value => Compare(value, right) == 0; break;
                    case "<>": test = value => Compare(value, right) != 0; break;
                    case "<": test = value => Compare(value, right) < 0; break;
                    case ">": test = value => Compare(value, right) > 0; break;
                    case "<=": test = value => Compare(value, right) <= 0; break;
                    case ">=": test = value => Compare(value, right) >= 0; break;
                    default: throw new ArgumentException("TF51005: Unknown operator '" + op + "' in the query");
                }
            }
            return values => test(values(name)) != negate;
        }

        private string ParseField()
        {
            var token = Next();
            return token.StartsWith("[") ? token.Substring(1, token.Length - 2) : token;
        }

        private object ParseValue()
        {
            var token = Next();
            if (token.StartsWith("'"))
            {
                return token.Substring(1, token.Length - 2).Replace("''", "'");
            }
            if (char.IsDigit(token[0]))
            {
                return double.Parse(token, CultureInfo.InvariantCulture);
            }
            if (token.StartsWith("@"))
            {
                var name = token.Substring(1);
                if (string.Equals(name, "Today", StringComparison.OrdinalIgnoreCase))
                {
                    var days = 0.0;
                    if (Accept("-"))
                    {
                        days = -(double)ParseValue();
                    }
                    else if (Accept("+"))
                    {
                        days = (double)ParseValue();
                    }
                    return DateTime.Today.AddDays(days);
                }
                if (string.Equals(name, "Me", StringComparison.OrdinalIgnoreCase))
                {
                    return Environment.UserName;
                }
                var key = (m_Context ?? new Hashtable()).Keys.Cast<object>()
                    .FirstOrDefault(k => string.Equals(Convert.ToString(k), name, StringComparison.OrdinalIgnoreCase));
                if (key == null)
                {
                    throw new ArgumentException("TF51011: The specified variable @" + name + " is not defined in the query context");
                }
                return m_Context[key];
            }
            throw new ArgumentException("TF51005: Expected a value in the query, found '" + token + "'");
        }

        // Compares a field value with a query value: as dates or numbers when the query value is one, else as text ignoring case.
        private static int Compare(object left, object right)
        {
            if (left is DateTime || right is DateTime)
            {
                return ToDate(left).CompareTo(ToDate(right));
            }
            double leftNumber, rightNumber;
            var leftText = Convert.ToString(left, CultureInfo.InvariantCulture) ?? string.Empty;
            var rightText = Convert.ToString(right, CultureInfo.InvariantCulture) ?? string.Empty;
            if (double.TryParse(leftText, NumberStyles.Float, CultureInfo.InvariantCulture, out leftNumber)
                && double.TryParse(rightText, NumberStyles.Float, CultureInfo.InvariantCulture, out rightNumber))
            {
                return leftNumber.CompareTo(rightNumber);
            }
            return string.Compare(leftText, rightText, StringComparison.OrdinalIgnoreCase);
        }

        private static DateTime ToDate(object value)
        {
            DateTime date;
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        private bool IsKeyword(string keyword)
        {
            return m_Position < m_Tokens.Count && string.Equals(m_Tokens[m_Position], keyword, StringComparison.OrdinalIgnoreCase);
        }

        private bool Accept(string token)
        {
            if (!IsKeyword(token))
            {
                return false;
            }
            m_Position++;
            return true;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
            {
                throw new ArgumentException("TF51005: Expected '" + token + "' in the query");
            }
        }

        private string Next()
        {
            if (m_Position >= m_Tokens.Count)
            {
                throw new ArgumentException("TF51005: The query ends too early");
            }
            return m_Tokens[m_Position++];
        }
    }
}
