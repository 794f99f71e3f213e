using System;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments that carry the ID of the record a button or item acts on
    /// </summary>
    public class ContextEventArguments : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contextID">The ID of the record the event is about</param>
        public ContextEventArguments(RecordIdentifier contextID)
            : base()
        {
            this.contextID = contextID;
        }

        /// <summary>
        /// The ID of the record the event is about
        /// </summary>
        public RecordIdentifier ContextID { get { return contextID; } }

        private RecordIdentifier contextID;
    }
}
