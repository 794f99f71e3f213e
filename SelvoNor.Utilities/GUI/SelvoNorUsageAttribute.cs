using System;

namespace SelvoNor.Utilities.GUI
{
    /// <summary>
    /// Documents who a member is meant for and what it does.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class SelvoNorUsageAttribute : Attribute
    {
        public SelvoNorUsageAttribute(CodeUsage usage, string description)
        {
            Usage = usage;
            Description = description;
        }

        public CodeUsage Usage { get; private set; }

        public string Description { get; private set; }
    }
}
