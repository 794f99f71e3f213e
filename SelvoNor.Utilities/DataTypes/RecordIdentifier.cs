using System;
using System.Globalization;

namespace SelvoNor.Utilities.DataTypes
{
    /// <summary>
    /// Identifies a record: a string or integer key, or no key at all (<see cref="Empty"/>).
    /// Two identifiers are equal when their keys have the same text; an empty string and
    /// <see cref="Empty"/> are equal.
    /// </summary>
    public class RecordIdentifier
    {
        /// <summary>
        /// The kind of key an identifier holds.
        /// </summary>
        public enum RecordIdentifierType
        {
            Null,
            String,
            Integer
        }

        private static readonly RecordIdentifier empty = new RecordIdentifier(null, RecordIdentifierType.Null);

        private readonly object value;
        private readonly RecordIdentifierType dataType;

        private RecordIdentifier(object value, RecordIdentifierType dataType)
        {
            this.value = value;
            this.dataType = dataType;
        }

        public RecordIdentifier(string value)
            : this(value, value == null ? RecordIdentifierType.Null : RecordIdentifierType.String)
        {
        }

        public RecordIdentifier(int value)
            : this(value, RecordIdentifierType.Integer)
        {
        }

        /// <summary>
        /// The identifier that holds no key.
        /// </summary>
        public static RecordIdentifier Empty
        {
            get { return empty; }
        }

        public RecordIdentifierType DataType
        {
            get { return dataType; }
        }

        /// <summary>
        /// The primary part of the identifier. An identifier has a single key part, so this is an
        /// identifier equal to this one.
        /// </summary>
        public RecordIdentifier PrimaryID
        {
            get { return this; }
        }

        private bool IsEmptyValue
        {
            get { return dataType == RecordIdentifierType.Null || (dataType == RecordIdentifierType.String && (string)value == string.Empty); }
        }

        public static implicit operator RecordIdentifier(string s)
        {
            return s == null ? null : new RecordIdentifier(s);
        }

        public static implicit operator RecordIdentifier(int i)
        {
            return new RecordIdentifier(i);
        }

        public static explicit operator string(RecordIdentifier r)
        {
            return r == null ? null : r.ToString();
        }

        public static bool operator ==(RecordIdentifier a, RecordIdentifier b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(RecordIdentifier a, RecordIdentifier b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            RecordIdentifier other = obj as RecordIdentifier;
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (IsEmptyValue || other.IsEmptyValue)
            {
                return IsEmptyValue && other.IsEmptyValue;
            }
            return string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return IsEmptyValue ? 0 : ToString().GetHashCode();
        }

        /// <summary>
        /// The key as text; empty text for <see cref="Empty"/>.
        /// </summary>
        public override string ToString()
        {
            switch (dataType)
            {
                case RecordIdentifierType.Integer:
                    return ((int)value).ToString(CultureInfo.InvariantCulture);
                case RecordIdentifierType.String:
                    return (string)value;
                default:
                    return string.Empty;
            }
        }
    }
}
