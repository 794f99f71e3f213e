using System.Collections.Generic;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Base class for all List Views
    /// </summary>
    public class ListBaseView : ViewBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListBaseView()
        {

        }
    }
}
