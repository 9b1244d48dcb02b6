// Stand-in for the RFMS library (Rfms.Model.Types): a calendar date. RFMS keeps a blank date as 1901-01-01;
// JSON carries a date as "yyyy-MM-dd" (a client may also send yyyyMMdd, as text or number).
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Rfms.Model.Types
{
    [JsonConverter(typeof(TextValueConverter))]
    public partial class Date : IComparable<Date>
    {
        public static readonly DateTime BLANK = new DateTime(1901, 1, 1);

        public Date(DateTime value)
        {
            Value = value.Date;
        }

        /// <summary>
        /// A date from yyyyMMdd (julian dates are not read); 0 or 19010101 is the blank date.
        /// </summary>
        public Date(int yyyymmdd, bool julian)
            : this(Parse(yyyymmdd.ToString(CultureInfo.InvariantCulture)) ?? BLANK)
        {
        }

        /// <summary>
        /// A date from text ("yyyy-MM-dd", yyyyMMdd or any date the culture reads); blank text is the blank date.
        /// </summary>
        public Date(string text)
            : this(Parse(text) ?? BLANK)
        {
        }

        public DateTime Value { get; private set; }

        public bool IsBlank
        {
            get
            {
                return Value <= BLANK;
            }
        }

        public static Date Now
        {
            get
            {
                return new Date(DateTime.Now);
            }
        }

        /// <summary>
        /// The date the text gives; null when it gives none.
        /// </summary>
        public static Date DateFromString(string text)
        {
            DateTime? value = Parse(text);
            return (value == null) ? null : new Date(value.Value);
        }

        /// <summary>
        /// True when the date is within the range: a bound not given (or blank) does not limit it, and a missing date is
        /// within only a range that nothing limits.
        /// </summary>
        public static bool InRange(Date date, Date start, Date end)
        {
            bool after = start == null || start.IsBlank || (date != null && date.CompareTo(start) >= 0);
            bool before = end == null || end.IsBlank || (date != null && date.CompareTo(end) <= 0);
            return after && before;
        }

        public Date AddDays(double days)
        {
            return new Date(Value.AddDays(days));
        }

        public int CompareTo(Date other)
        {
            return (other == null) ? 1 : Value.CompareTo(other.Value);
        }

        public override bool Equals(object obj)
        {
            return (obj is Date) && ((Date)obj).Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static DateTime? Parse(string text)
        {
            DateTime value;
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            if (DateTime.TryParseExact(text.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return null;
        }
    }

    /// <summary>
    /// A time of day; JSON carries it as "HH:mm" (or "HH:mm:ss").
    /// </summary>
    [JsonConverter(typeof(TextValueConverter))]
    public partial class Time
    {
        public Time(string text)
        {
            TimeSpan value;
            Value = TimeSpan.TryParse(text ?? "", CultureInfo.InvariantCulture, out value) ? value : TimeSpan.Zero;
        }

        public TimeSpan Value { get; private set; }

        public override string ToString()
        {
            return Value.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Reads a value type of the model from its text (its constructor that takes a string) and writes its ToString().
    /// </summary>
    public class TextValueConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Date) || objectType == typeof(Time);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return (reader.TokenType == JsonToken.Null) ? null : Activator.CreateInstance(objectType, Convert.ToString(reader.Value, CultureInfo.InvariantCulture));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }
}
