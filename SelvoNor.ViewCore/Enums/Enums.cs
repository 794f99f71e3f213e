/*
 * Defines numeric codes for view capabilities, data-change kinds and context style parts.
 * ViewAttributes and DataEntityChangeType use powers of two, ViewController tests ViewAttributes
 * bits with &, and ContextStyleAttribute is a [Flags] enum built by shifts.
 */
using System;

namespace SelvoNor.ViewCore.Enums
{
    #region View

    /// <summary>
    /// Bits combine by OR. For example, Close | Save | Help = 1 + 2 + 512 = 515, and (attrs &amp;
    /// Help) == Help then picks out 512.
    /// </summary>
    public enum ViewAttributes
    {
        None = 0,
        Close = 1,
        Save = 2,
        Delete = 4,
        Print = 8,
        PrintPreview = 16,
        Revert = 32,
        Refresh = 64,
        Scroll = 128,
        Audit = 256,
        Help = 512,
        ContextBar = 1024,
        NotFloatable = 2048,
        PageSetup = 4096,
        RecordCursor = 8192,
        MultiEdit = 16384,
        Undelete = 32768,
        Buttons = 65536,
        FixedSize = 131072
    }

    #endregion

    #region Data

    public enum DataEntityChangeType
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Delete = 4,
        Enable = 8,
        Disable = 16,
        VariableChanged = 32,
        MultiDelete = 64,
        MultiAdd = 128,
        DataChangedInDatabase = 256,
        Undelete = 512,
        TabMessage = 1024
    }

    /// <summary>
    /// Example: Font | ForeColor = (1 &lt;&lt; 0) | (1 &lt;&lt; 2) = 1 + 4 = 5.
    /// </summary>
    [Flags]
    public enum ContextStyleAttribute
    {
        None = 0,
        Font = (1 << 0),
        FontStyleOverride = (1 << 1),
        ForeColor = (1 << 2),
        BackColor = (1 << 3),
        BorderColor = (1 << 4),
        OverlayColor = (1 << 5),
        Texture = (1 << 6),
        RowHeight = (1 << 7),
        LineToken = (1 << 8),
        LineTokenColor = (1 << 9),
        BackColor3 = (1 << 10),
        ForeColor2 = (1 << 11),
        BorderColor2 = (1 << 12)

    }

    #endregion
}
