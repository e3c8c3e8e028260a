using System;

internal static class ValueConverter
{
    #region Datareader extension methods that convert from object to most used types null-safe
    /// <summary>return Int32 from IDataReader without type checking for speed. Converts to int using passed value if o==null or an empty string</summary>
    public static int ToIntOrDefault(object value, int defaultValue)
    {
        int result = defaultValue;
        if (value is int)
        {
            return (int) value;
        }
        // SQLite returns integers as boxed long, and a boxed long cannot be unboxed to int
        // directly. The cast truncates, so 4294967297 becomes 1.
        if (value is long) // sqlite technical specification prohibits explicit conversion from long to int
        {
            return (int) (long) value;
        }
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            // On a parse failure TryParse sets result to 0, so the default is put back; "abc",
            // null and "" all yield defaultValue.
            if (!int.TryParse(value.ToString(), out result))
                result = defaultValue;
        }
        return result;
    }
    /// <summary>return Int32 from IDataReader without type checking for speed.</summary>
    public static int ToIntRequired(object value)
    {
        if (value is int)
        {
            return (int)value;
        }
        if (value is long) // sqlite technical specification prohibits explicit conversion from long to int
        {
            return (int)(long)value;
        }
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            return int.Parse(value.ToString());
        }
        // Thrown for null or an empty string; an unparsable string instead throws a
        // FormatException from int.Parse.
        throw new ArgumentNullException();
    }
    /// <summary>return byte array from IDataReader without type checking for speed.</summary>
    public static byte[] ToBytesOrNull(object value)
    {
        if (value == null || value is DBNull)
        {
            return null;
        }
        // Any value that is not null, DBNull or a byte array throws InvalidCastException here.
        return (byte[]) value;
    }
    /// <summary>return UInt32 from IDataReader without type checking for speed. Converts to UInt32 using passed value if o==null or an empty string</summary>
    public static uint ToUIntOrDefault(object value, uint defaultValue)
    {
        // A boxed long or int is not unboxed here but falls through to text parsing, so "-1" or an
        // out-of-range value yields defaultValue.
        if (value is uint)
        {
            return (uint)value;
        }
        uint result = defaultValue;
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            if (!uint.TryParse(value.ToString(), out result))
                result = defaultValue;
        }
        return result;
    }
    /// <summary>return UInt32 from IDataReader without type checking for speed.</summary>
    public static uint ToUIntRequired(object value)
    {
        if (value is uint)
        {
            return (uint)value;
        }
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            return uint.Parse(value.ToString());
        }
        throw new ArgumentNullException();
    }
    /// <summary>return Int64 from IDataReader without type checking for speed. Converts to long using passed value if o==null or an empty string</summary>
    public static long ToLongOrDefault(object value, long defaultValue)
    {
        if (value is long)
        {
            return (long) value;
        }
        // Allows int-typed columns to widen without parsing.
        if (value is int) // or perhaps it's really int
        {
            return (int) value;
        }
        long result = defaultValue;
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            if (!long.TryParse(value.ToString(), out result))
                result = defaultValue;
        }
        return result;
    }
    /// <summary>return Int64 from IDataReader without type checking for speed.</summary>
    public static long ToLongRequired(object value)
    {
        if (value is long)
        {
            return (long) value;
        }
        if (value is int) // or perhaps it's really int
        {
            return (int) value;
        }
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            return long.Parse(value.ToString());
        }
        throw new ArgumentNullException();
    }
    /// <summary>return Guid from IDataReader without type checking for speed</summary>
    public static Guid ToGuidOrDefault(object value, Guid defaultValue)
    {
        // Invalid Guid text is swallowed and leaves defaultValue.
        Guid result = defaultValue;
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            try
            {
                result = new Guid(value.ToString());
            }
            catch {}
        }
        return result;
    }
    /// <summary>return Double from IDataReader without type checking for speed. Converts to double using passed value if o==null or an empty string</summary>
    public static double ToDoubleOrDefault(object value, long defaultValue)
    {
        double result = defaultValue;
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            // A failed parse gives defaultValue.
            if (!double.TryParse(value.ToString(), out result))
                result = defaultValue;
        }
        return result;
    }
    /// <summary>return DateTime from IDataReader without type checking for speed</summary>
    public static DateTime ToDateTimeOrDefault(object value, DateTime defaultValue)
    {
        DateTime result = defaultValue;
        try
        {
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                string text = value.ToString();
                // Only 14-character text in yyyyMMddHHmmss order is parsed, e.g. "20240131235959"
                // gives 2024-01-31 23:59:59 UTC; any other length returns defaultValue unchanged.
                if (text.Length == 14)
                {
                    // This sentinel text maps to DateTime.MaxValue, matching what FormatDateTime
                    // writes for MaxValue.
                    if (string.CompareOrdinal(text, StringTables.StringTable.StringEntry365()) == 0)
                    {
                        return DateTime.MaxValue;
                    }
                    result = new DateTime(int.Parse(text.Substring(0, 4)),
                                         int.Parse(text.Substring(4, 2)),
                                         int.Parse(text.Substring(6, 2)),
                                         int.Parse(text.Substring(8, 2)),
                                         int.Parse(text.Substring(10, 2)),
                                         int.Parse(text.Substring(12, 2)));
                    return DateTime.SpecifyKind(result, DateTimeKind.Utc);
                }
            }
        } catch (Exception ex) {
            // Non-numeric parts or out-of-range fields such as month 13 are logged, and
            // defaultValue is returned.
            Log.Error(StringTables.StringTable.StringEntry366() + value, ex);
        }
        return result;
    }
    public static TimeSpan ToTimeSpan(object value)
    {
        int days = 0;
        int hours = 0;
        int minutes = 0;
        int seconds = ToIntOrDefault(value, 0);

        // Strict comparisons leave exact boundaries in the lower unit, e.g. 86400 stays as 86400
        // seconds, which TimeSpan still normalises to one day; 90061 gives 1 day 1 hour 1 minute 1
        // second.
        if (seconds > 86400)
        {
            days = seconds/86400;
            seconds %= 86400;
        }
        if (seconds > 3600)
        {
            hours = seconds/3600;
            seconds %= 3600;
        }
        if (seconds > 60)
        {
            minutes = seconds/60;
            seconds %= 60;
        }

        return new TimeSpan(days, hours, minutes, seconds);
    }
    public static string FormatDateTime(DateTime value)
    {
        if (value == DateTime.MaxValue)
        {
            return string.Format(StringTables.StringTable.StringEntry365());
        }
        // Writes the components in the order the 14-character parser reads them back.
        return string.Format(StringTables.StringTable.StringEntry367(), value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
    }
    public static int ToTotalSeconds(TimeSpan value)
    {
        // Rounds to the nearest second and throws OverflowException when the span exceeds
        // Int32.MaxValue seconds.
        return Convert.ToInt32(value.TotalSeconds);
    }
    /// <summary>
    /// note: we can not convert DbNull to true or false ! Convert.ToBoolean will fail!
    /// </summary>
    public static bool ToBoolOrDefault(object value, bool defaultValue)
    {
        bool result = defaultValue;
        // Non-empty text must be "True" or "False" in any case, and numeric values convert as
        // non-zero; other text throws FormatException.
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            result = Convert.ToBoolean(value);
        }
        return result;
    }
    /// <summary>return string from IDataReader without type checking for speed. Returns an empty string if o==null or an empty string</summary>
    public static string ToStringOrEmpty(object value)
    {
        return ToStringOrDefault(value, string.Empty);
    }
    /// <summary>return string from IDataReader without type checking for speed. Returns passed value if o==null or an empty string</summary>
    public static string ToStringOrDefault(object value, string defaultValue)
    {
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            // The value is passed through a format string rather than returned as is, so its
            // culture-sensitive text form applies.
            return string.Format(StringTables.StringTable.StringEntry368(), value);
        }
        return defaultValue;
    }
    public static bool? ToNullableBool(object value)
    {
        bool? result = null;
        int number = -1;
        if (value is int)
        {
            number = (int) value;
        }
        else if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            // Unparsable text leaves 0 and therefore maps to false rather than null.
            int.TryParse(value.ToString(), out number);
        }
        // Only -1, 0 and 1 are meaningful; any other number also yields null. This mirrors
        // NullableBoolToInt.
        if (number == -1)
        {
            result = null;
        }
        else if (number == 0)
        {
            result = false;
        }
        else if (number == 1)
        {
            result = true;
        }
        return result;
    }
    public static int? ToNullableInt(object value)
    {
        int? result = null;
        // Negative stored values become null because -1 serves as the null marker; unparsable text
        // gives null too.
        int number = ToIntOrDefault(value, -1);
        if (number >= 0)
        {
            result = number;
        }
        return result;
    }
    public static long? ToNullableLong(object value)
    {
        long? result = null;
        // As with ToNullableInt, any negative value maps to null.
        long number = ToLongOrDefault(value, -1L);
        if (number >= 0)
        {
            result = number;
        }
        return result;
    }
    /// <summary>
    /// Converts nullable boolean to integer -1 if null, 0 if false, 1 if true
    /// </summary>
    public static int NullableBoolToInt(bool? value)
    {
        if (!value.HasValue)
        {
            return -1;
        }
        if (value.Value)
        {
            return 1;
        }
        return 0;
    }
    public static bool IsNullOrDBNull(object value)
    {
        if (value == null)
        {
            return true;
        }
        if (value is DBNull)
        {
            return true;
        }
        return false;
    }
    #endregion
}
