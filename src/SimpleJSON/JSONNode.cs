/*
 * A JSON tree's base node, its null-like equality, and a small recursive-descent parser. Parse
 * hands one shared position, passed by ref, to ParseValue. ParseValue looks at the next non-space
 * character and builds a JSONClass, JSONArray or JSONData, recursing for members and items. Next,
 * Expect and ParseString move the position forward and throw FormatException on bad input. Quote
 * does the reverse escaping for writing strings.
 */
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON value. A plain JSONNode stands for a missing key or index (or a JSON null): it
    /// == null, reads as 0, false or "", and indexing it gives another missing node.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return new JSONNode(); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONNode(); }
        }

        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return string.Empty; } }
        public JSONClass AsObject { get { return this as JSONClass; } }
        /// <summary>
        /// Truncates toward zero through the float: "2.9" gives 2, "-2.9" gives -2, and a missing
        /// node gives 0.
        /// </summary>
        public int AsInt { get { return (int)AsFloat; } }

        public float AsFloat
        {
            get
            {
                float result;
                // A plain node's Value is empty, so parsing fails and the result is 0; text such
                // as "abc" gives 0 too.
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }

        public bool AsBool
        {
            get
            {
                bool result;
                // bool.TryParse ignores case, so "True" and "true" both give true; anything
                // unparsable gives false.
                return bool.TryParse(Value, out result) && result;
            }
        }

        public override string ToString() { return string.Empty; }

        private static bool IsMissing(object node)
        {
            // Only the exact JSONNode type counts as missing; subclasses such as JSONArray,
            // JSONClass and JSONData never do.
            return ReferenceEquals(node, null) || node.GetType() == typeof(JSONNode);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            // Against null or a missing node, this is true only if a is missing too; otherwise it
            // is plain reference identity. So a missing node == null is true, but two arrays with
            // the same items compare unequal.
            return IsMissing(b) ? IsMissing(a) : ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static string Quote(string text)
        {
            var builder = new StringBuilder("\"");
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            return builder.Append('"').ToString();
        }

        /// <summary>Reads JSON text; objects keep their keys in file order.</summary>
        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            // Only whitespace may follow the value: "{} x" throws, reporting position 3.
            if (pos < aJSON.Length)
            {
                throw new FormatException("Unexpected text after JSON at " + pos);
            }
            return node;
        }

        private static void SkipSpace(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        private static char Next(string text, ref int pos)
        {
            SkipSpace(text, ref pos);
            // Empty or all-space input ends up here, so Parse("") throws "Unexpected end of JSON".
            if (pos >= text.Length)
            {
                throw new FormatException("Unexpected end of JSON");
            }
            return text[pos];
        }

        private static void Expect(string text, ref int pos, char expected)
        {
            if (Next(text, ref pos) != expected)
            {
                throw new FormatException(string.Format("Expected '{0}' at {1}", expected, pos));
            }
            pos++;
        }

        private static JSONNode ParseValue(string text, ref int pos)
        {
            char c = Next(text, ref pos);
            if (c == '{')
            {
                pos++;
                var obj = new JSONClass();
                if (Next(text, ref pos) == '}')
                {
                    pos++;
                    return obj;
                }
                // After each member the loop goes on only if the next character is a comma; "pos++
                // >= 0" is always true and just steps past that comma. A trailing comma, as in
                // {"a":1,}, fails in ParseString, which expects a quote.
                do
                {
                    Next(text, ref pos);
                    string key = ParseString(text, ref pos);
                    Expect(text, ref pos, ':');
                    obj.Add(key, ParseValue(text, ref pos));
                } while (Next(text, ref pos) == ',' && pos++ >= 0);
                Expect(text, ref pos, '}');
                return obj;
            }
            if (c == '[')
            {
                pos++;
                var array = new JSONArray();
                if (Next(text, ref pos) == ']')
                {
                    pos++;
                    return array;
                }
                do
                {
                    array.Add(ParseValue(text, ref pos));
                } while (Next(text, ref pos) == ',' && pos++ >= 0);
                Expect(text, ref pos, ']');
                return array;
            }
            if (c == '"')
            {
                return new JSONData(ParseString(text, ref pos));
            }
            int start = pos;
            // A bare token runs up to the next comma, colon, bracket, brace, space, tab, CR or LF;
            // in [12.5] the token is "12.5".
            while (pos < text.Length && ",:]} \t\r\n".IndexOf(text[pos]) < 0)
            {
                pos++;
            }
            string token = text.Substring(start, pos - start);
            double number;
            // JSON null becomes a plain node, so it compares equal to null just like a missing
            // key.
            if (token == "null")
            {
                return new JSONNode();
            }
            if (token == "true" || token == "false")
            {
                return new JSONData(token == "true");
            }
            // Anything other than true, false or null must parse as an invariant-culture double,
            // which also lets through forms such as +1 or .5. Anything else, such as "nul", throws
            // with its start position.
            if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException(string.Format("Unexpected '{0}' at {1}", token, start));
            }
            // The token text is passed on rather than the parsed double, so its digits are not
            // rounded here.
            return new JSONData(token, false);
        }

        private static string ParseString(string text, ref int pos)
        {
            Expect(text, ref pos, '"');
            var builder = new StringBuilder();
            while (true)
            {
                if (pos >= text.Length)
                {
                    throw new FormatException("Unterminated string");
                }
                char c = text[pos++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                if (pos >= text.Length)
                {
                    throw new FormatException("Unterminated string");
                }
                char escaped = text[pos++];
                switch (escaped)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        builder.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    // Any other escaped character stands for itself: \" gives a quote, \/ a slash
                    // and \q just q.
                    default: builder.Append(escaped); break;
                }
            }
        }
    }
}
