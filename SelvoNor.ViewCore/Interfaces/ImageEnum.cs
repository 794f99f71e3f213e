using System;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Images that are pressent in the main SVG collection as well as some internal images that are used by LS One always.
    /// 
    /// The plugin can implement them to. To change an image send up a new image with the same name.
    /// </summary>
    public enum ImageEnum
    {
        /// <summary>
        /// Values are stored as explicit numbers; keep each existing number unchanged, because
        /// callers may hold these values.
        /// </summary>
        InformationErrorProvider = 0,
        EmbeddedListDelete = 1,
        /// <summary>
        /// Marked obsolete with error set, so any use fails to compile, but the number 2 stays
        /// reserved.
        /// </summary>
        [Obsolete("This enum is no longer supported. Please use SelvoNor.Controls.ContextButtons.GetAddImage() instead", true)]
        PlusImage = 2,
        [Obsolete("This enum is no longer supported. Please use SelvoNor.Controls.ContextButtons.GetAddImage() instead", true)]
        MinusImage = 3,
        EmbeddedError = 4,
        EmbeddedSuccess = 5,
        EmbeddedInformation = 6,
        Operation = 7,
        /// <summary>
        /// Add new images after the last value instead of reusing an obsolete number.
        /// </summary>
        EmbeddedLock = 8
    }
}
