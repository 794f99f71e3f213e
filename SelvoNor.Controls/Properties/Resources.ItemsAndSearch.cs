namespace SelvoNor.Controls.Properties {
    // Members for the item buttons, the dashboard button of OperationControl, the selection
    // lists, the search bar and the error message of SharedControls; their keys are in
    // Resources.resx.
    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap bullet_icon_16 {
            get {
                object obj = ResourceManager.GetObject("bullet_icon_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dashboard.
        /// </summary>
        internal static string Dashboard {
            get {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap grey_line_arrow_down_16_24 {
            get {
                object obj = ResourceManager.GetObject("grey_line_arrow_down_16_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple selected.
        /// </summary>
        internal static string MultipleSelected {
            get {
                return ResourceManager.GetString("MultipleSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not set.
        /// </summary>
        internal static string NotSet {
            get {
                return ResourceManager.GetString("NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load default search.
        /// </summary>
        internal static string SearchBarLoadDefault {
            get {
                return ResourceManager.GetString("SearchBarLoadDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save search as default.
        /// </summary>
        internal static string SearchBarSaveAsDefault {
            get {
                return ResourceManager.GetString("SearchBarSaveAsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving default search....
        /// </summary>
        internal static string SearchBarSaving {
            get {
                return ResourceManager.GetString("SearchBarSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        internal static string SearchBarSearch {
            get {
                return ResourceManager.GetString("SearchBarSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected error occurred..
        /// </summary>
        internal static string UnexpectedErrorOccurred {
            get {
                return ResourceManager.GetString("UnexpectedErrorOccurred", resourceCulture);
            }
        }
    }
}
