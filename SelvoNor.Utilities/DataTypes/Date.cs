using System;

namespace SelvoNor.Utilities.DataTypes
{
    /// <summary>
    /// A date that can also be empty (no date).
    /// </summary>
    public class Date
    {
        private readonly DateTime? value;

        private Date()
        {
        }

        /// <summary>
        /// A date holding the date part of <paramref name="d"/>.
        /// </summary>
        public Date(DateTime d)
        {
            value = d.Date;
        }

        /// <summary>
        /// A new empty date.
        /// </summary>
        public static Date Empty
        {
            get { return new Date(); }
        }

        public bool IsEmpty
        {
            get { return !value.HasValue; }
        }

        /// <summary>
        /// The date; DateTime.MinValue when empty.
        /// </summary>
        public DateTime DateTime
        {
            get { return value ?? DateTime.MinValue; }
        }
    }
}
