using System.Globalization;

namespace SelvoNor.Utilities.DataTypes
{
    /// <summary>
    /// Culture-independent conversions between numbers and text.
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// Parses an integer; text that is not an integer gives 0.
        /// </summary>
        public static int ToInt(string s)
        {
            int result;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static string ToStr(int i)
        {
            return i.ToString(CultureInfo.InvariantCulture);
        }
    }
}
