using System.Globalization;

namespace SimpleJSON
{
    /// <summary>
    /// A string, number or bool. Strings are written in quotes, numbers in the invariant culture.
    /// </summary>
    public class JSONData : JSONNode
    {
        private readonly string value;
        private readonly bool quoted;

        public JSONData(string aData) : this(aData, true) { }
        public JSONData(float aData) : this(aData.ToString("R", CultureInfo.InvariantCulture), false) { }
        public JSONData(bool aData) : this(aData ? "true" : "false", false) { }

        internal JSONData(string aData, bool quoted)
        {
            value = aData;
            this.quoted = quoted;
        }

        public override string Value { get { return value; } }

        public override string ToString()
        {
            return quoted ? Quote(value) : value;
        }
    }
}
