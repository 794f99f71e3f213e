namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// A right-aligned text cell that sorts by its number instead of its text.
    /// </summary>
    public class NumericCell : Cell
    {
        public NumericCell(string text, double value)
            : base(text)
        {
            Value = value;
            HorizontalAlignment = HorizontalAlignmentEnum.Right;
        }

        public double Value { get; set; }

        public override int CompareTo(object obj)
        {
            NumericCell other = obj as NumericCell;
            if (other != null)
                return Value.CompareTo(other.Value);
            return base.CompareTo(obj);
        }
    }
}
