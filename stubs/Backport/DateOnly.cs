// Backport di System.DateOnly (.NET 6), che net48 non ha: i membri che il codice usa.
using System.Globalization;

namespace System
{
    public readonly struct DateOnly : IComparable<DateOnly>, IEquatable<DateOnly>
    {
        private readonly DateTime _data;

        public static DateOnly MinValue => new DateOnly(DateTime.MinValue);
        public static DateOnly MaxValue => new DateOnly(DateTime.MaxValue);

        private DateOnly(DateTime pData) { _data = pData.Date; }
        public DateOnly(int year, int month, int day) { _data = new DateTime(year, month, day); }

        public int Year => _data.Year;
        public int Month => _data.Month;
        public int Day => _data.Day;
        public DayOfWeek DayOfWeek => _data.DayOfWeek;

        public static DateOnly FromDateTime(DateTime dateTime) => new DateOnly(dateTime);
        /// <summary>
        /// Takes a TimeSpan, where .NET's DateOnly.ToDateTime takes a TimeOnly, so a span of a day
        /// or more, or a negative one, shifts the date.
        /// </summary>
        public DateTime ToDateTime(TimeSpan time) => _data + time;
        public DateOnly AddDays(int value) => new DateOnly(_data.AddDays(value));

        public static bool TryParse(string s, out DateOnly result)
        {
            // Only the time of day is checked, so a string with an explicit midnight time parses
            // here, while .NET's DateOnly.TryParse fails on any time part.
            bool ok = DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime data) && data.TimeOfDay == TimeSpan.Zero;
            result = ok ? new DateOnly(data) : default;
            return ok;
        }

        public int CompareTo(DateOnly other) => _data.CompareTo(other._data);
        public bool Equals(DateOnly other) => _data == other._data;
        public override bool Equals(object obj) => obj is DateOnly d && Equals(d);
        public override int GetHashCode() => _data.GetHashCode();
        public override string ToString() => _data.ToString("d", CultureInfo.CurrentCulture);

        public static bool operator ==(DateOnly a, DateOnly b) => a._data == b._data;
        public static bool operator !=(DateOnly a, DateOnly b) => a._data != b._data;
        public static bool operator <(DateOnly a, DateOnly b) => a._data < b._data;
        public static bool operator >(DateOnly a, DateOnly b) => a._data > b._data;
        public static bool operator <=(DateOnly a, DateOnly b) => a._data <= b._data;
        public static bool operator >=(DateOnly a, DateOnly b) => a._data >= b._data;
    }
}
