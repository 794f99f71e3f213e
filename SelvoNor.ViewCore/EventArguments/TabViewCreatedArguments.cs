using SelvoNor.ViewCore.Interfaces;
using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for created tabs
    /// </summary>
    public class TabViewCreatedArguments : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">The tab that was created</param>
        public TabViewCreatedArguments(ITabView view)
            : base()
        {
            // Tab is only set here; the private setter stops handlers from replacing the created
            // view.
            Tab = view;
        }

        /// <summary>
        /// The tab that was created
        /// <see cref="ITabView"/>
        /// </summary>
        public ITabView Tab { get; private set; }
    }
}
