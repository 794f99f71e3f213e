namespace SelvoNor.Utilities.DataTypes
{
    /// <summary>
    /// The least and the most number of decimal places a number is shown with.
    /// </summary>
    public class DecimalLimit
    {
        public DecimalLimit(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; private set; }

        public int Max { get; private set; }
    }
}
