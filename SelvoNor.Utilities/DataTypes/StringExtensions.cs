namespace SelvoNor.Utilities.DataTypes
{
    public static class StringExtensions
    {
        /// <summary>
        /// The first <paramref name="count"/> characters, or the whole string when it is shorter.
        /// </summary>
        public static string Left(this string s, int count)
        {
            return s.Length <= count ? s : s.Substring(0, count);
        }

        /// <summary>
        /// The last <paramref name="count"/> characters, or the whole string when it is shorter.
        /// </summary>
        public static string Right(this string s, int count)
        {
            return s.Length <= count ? s : s.Substring(s.Length - count);
        }

        /// <summary>
        /// A card track without its start sentinel (when it begins with it) and its end sentinel
        /// (when it ends with it).
        /// </summary>
        public static string RemoveStartEndTrack(this string s, string startCharacter, string endCharacter)
        {
            if (!string.IsNullOrEmpty(startCharacter) && s.StartsWith(startCharacter))
            {
                s = s.Substring(startCharacter.Length);
            }
            if (!string.IsNullOrEmpty(endCharacter) && s.EndsWith(endCharacter))
            {
                s = s.Substring(0, s.Length - endCharacter.Length);
            }
            return s;
        }

        /// <summary>
        /// The part of a track after the first separator, without sentinels; empty when there is
        /// no separator.
        /// </summary>
        public static string TrackAfterSeparator(this string s, string startCharacter, string separator, string endCharacter)
        {
            s = s.RemoveStartEndTrack(startCharacter, endCharacter);
            int index = string.IsNullOrEmpty(separator) ? -1 : s.IndexOf(separator);
            return index < 0 ? string.Empty : s.Substring(index + separator.Length);
        }

        /// <summary>
        /// The part of a track before the first separator, without sentinels; the whole track
        /// when there is no separator.
        /// </summary>
        public static string TrackBeforeSeparator(this string s, string startCharacter, string separator, string endCharacter)
        {
            s = s.RemoveStartEndTrack(startCharacter, endCharacter);
            int index = string.IsNullOrEmpty(separator) ? -1 : s.IndexOf(separator);
            return index < 0 ? s : s.Substring(0, index);
        }
    }
}
