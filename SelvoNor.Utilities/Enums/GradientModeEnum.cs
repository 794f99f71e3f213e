namespace SelvoNor.Utilities.Enums
{
    /// <summary>
    /// Direction of a two-colour background gradient (as System.Drawing.Drawing2D.LinearGradientMode).
    /// </summary>
    public enum GradientModeEnum
    {
        Horizontal,
        Vertical,
        ForwardDiagonal,
        BackwardDiagonal
    }
}
