/*
 * Static properties that hand out images from the project resources under names that describe
 * their use. The down and up arrows are each reached through two names. Creating an instance is
 * allowed but gives access to nothing, because every member is static.
 */
using System.Drawing;

using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls
{
    public class SharedImages
    {
        public SharedImages()
        {
        }

        /// <summary>
        /// Returns DownArrow16, as ArrowDownTriangle does.
        /// </summary>
        public static Image ArrowDownGreen
        {
            get { return Resources.DownArrow16; }
        }

        /// <summary>
        /// Returns UpArrow16, as ArrowUpTriangle does.
        /// </summary>
        public static Image ArrowUpGreen
        {
            get { return Resources.UpArrow16; }

        }

        public static Image ArrowDownTriangle
        {
            get { return Resources.DownArrow16; }
        }

        public static Image ArrowUpTriangle
        {
            get { return Resources.UpArrow16; }
        }

        public static Image ArrowRightTriangle
        {
            get { return Resources.RightArrow16; }
        }

        public static Image ArrowLeftTriangle
        {
            get { return Resources.LeftArrow16; }
        }

        public static Image Collapse
        {
            get { return Resources.Collapse2; }
        }

        public static Image Expand
        {
            get { return Resources.Expand2; }
        }

        public static Image Edit
        {
            get { return Resources.edit_16; }
        }

        public static Image Add
        {
            get { return Resources.add_16; }
        }

        public static Image Delete
        {
            get { return Resources.delete2_16; }
        }

        public static Image Check
        {
            get { return Resources.Tickmark16; }
        }

        /// <summary>
        /// Gives SearchFilter16, a different resource from search_filter_16, which
        /// SearchConditionButton shows.
        /// </summary>
        public static Image Filter
        {
            get { return Resources.SearchFilter16; }
        }
    }
}
