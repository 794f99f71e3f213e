namespace SelvoNor.Utilities.DataTypes
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Formats the value in the given culture (the current culture when none is given) with
        /// group separators and between limit.Min and limit.Max decimal places, rounding to
        /// limit.Max places.
        /// </summary>
        public static string FormatWithLimits(this decimal value, DecimalLimit limit, System.IFormatProvider provider = null)
        {
            string format = "#,##0";
            if (limit.Max > 0)
            {
                int min = limit.Min < 0 ? 0 : (limit.Min > limit.Max ? limit.Max : limit.Min);
                format += "." + new string('0', min) + new string('#', limit.Max - min);
            }
            return value.ToString(format, provider);
        }
    }
}
