// Stand-in for the obfuscator's string lookups (Strings.Get and Strings.StringLookup.m). Like j.S.A,
// it decodes nothing: it returns the number it is given as text.
namespace SelvoNor.Services.Interfaces.Constants
{
    internal static class Strings
    {
        internal static string Get(int key)
        {
            return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static class StringLookup
        {
            internal static string m(int key)
            {
                return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
