using SelvoNor.Utilities.DataTypes;
using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for working with operations from operation panels
    /// </summary>
    public class OperationTriggerArguments : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationName">The name of the operation being performed</param>
        /// <param name="id">The ID of the record these operations are being performed on</param>
        /// <param name="param1">A parameter with a custom value</param>
        /// <param name="param2">A parameter with a custom value</param>
        /// <param name="param3">A parameter with a custom value</param>
        public OperationTriggerArguments(string operationName, RecordIdentifier id, object param1 = null, object param2 = null, object param3 = null)
            : base()
        {
            // All five values are fixed here; the properties are read-only, so no handler can
            // change what later handlers of the same event see.
            this.id = id;
            this.operationName = operationName;
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
        }

        /// <summary>
        /// A parameter with a custom value
        /// </summary>
        public object Param1 { get { return param1; } }

        /// <summary>
        /// A parameter with a custom value
        /// </summary>
        public object Param2 { get { return param2; } }

        /// <summary>
        /// A parameter with a custom value
        /// </summary>
        public object Param3 { get { return param3; } }

        /// <summary>
        /// The ID of the selected record these operations will be performed on
        /// </summary>
        public RecordIdentifier ID { get { return id; } }

        /// <summary>
        /// The name of the operation being performed
        /// </summary>
        public string OperationName { get { return operationName; } }

        private RecordIdentifier id;

        /// <summary>
        /// Param1 to Param3 have no fixed meaning in this class; each operation decides what it
        /// passes, and any not given stay null.
        /// </summary>
        private object param1;
        private object param2;
        private object param3;
        private string operationName;
    }
}
