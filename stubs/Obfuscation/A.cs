// Stand-in for the obfuscator's string runtime (j.S.A). The real runtime decodes the program's
// hidden strings; this one decodes nothing and returns the number it is given as text, so every
// resource key, SQL text and message that the code hides reaches its caller as that number.
namespace j.S
{
    internal static class A
    {
        internal static string n(int key)
        {
            return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string ad(int key)
        {
            return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
