using System;

namespace SelvoNor.Utilities.IO.JSON
{
    /// <summary>
    /// Gives the JSON name of a property or field for <see cref="JsonConvert"/>.
    /// (Newtonsoft's own JsonPropertyAttribute is sealed; JsonConvert's contract resolver reads this one.)
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class JsonPropertyAttribute : Attribute
    {
        public JsonPropertyAttribute(string name)
        {
            PropertyName = name;
        }

        public string PropertyName { get; private set; }
    }
}
