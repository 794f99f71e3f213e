using System;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for working with plugin operations
    /// </summary>
    public class PluginOperationArguments : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">The ID of the operation</param>
        /// <param name="param">Parameter for the operation</param>
        public PluginOperationArguments(RecordIdentifier id, object param)
            : base()
        {
            // This overload leaves WantsViewReturned false, so a caller that needs a view back
            // must use the three-argument constructor.
            this.id = id;
            this.param = param;
            this.wantsViewReturned = false;
            resultView = null;
            result = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">The ID of the operation</param>
        /// <param name="param">Parameter for the operation</param>
        /// <param name="wantsViewReturned">Does this operation want a view returned if there is one</param>
        public PluginOperationArguments(RecordIdentifier id, object param, bool wantsViewReturned)
            : base()
        {
            this.id = id;
            this.param = param;
            this.wantsViewReturned = wantsViewReturned;
            // ResultView and Result start null and are the only settable members, so handlers fill
            // them in and the raiser reads them back after the event.
            resultView = null;
            result = null;
        }

        /// <summary>
        /// The ID of the operation
        /// </summary>
        public RecordIdentifier ID { get { return id; } }

        /// <summary>
        /// Is a view returned by the result
        /// </summary>
        public bool WantsViewReturned { get { return wantsViewReturned; } }

        /// <summary>
        /// The data parameter for this operation (before the event)
        /// </summary>
        public object Param { get { return param; } }

        /// <summary>
        /// The view returned by the operation
        /// </summary>
        public ViewBase ResultView { get { return resultView; } set { resultView = value; } }

        /// <summary>
        /// The result of the operation (after the event)
        /// </summary>
        public object Result { get { return result; } set { result = value; } }

        /// <summary>
        /// Empty plugin operation arguments
        /// </summary>
        public static PluginOperationArguments Empty { get { return new PluginOperationArguments(RecordIdentifier.Empty, null); } }

        private RecordIdentifier id;
        private bool wantsViewReturned;
        private object param;
        private ViewBase resultView;
        private object result;
    }
}
