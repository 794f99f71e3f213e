namespace SelvoNor.Controls
{
    /// <summary>
    /// Enum used for defining different types of buttons for dataentities
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// The Edit button. Represented by the LCPage symbol
        /// </summary>
        Edit 
        , /// <summary>
        /// The Add button. Represented by the graphical plus symbol
        /// </summary>
        Add
        , /// <summary>
        /// The Remove button. Represented by the graphcial minus symbol
        /// </summary>
        Remove
        , /// <summary>
        /// The Move Up button. Represented by up arrow symbol
        /// </summary>
        MoveUp
        , /// <summary>
        /// The Move Down button. Represented by down arrow symbol
        /// </summary>
        MoveDown
        , /// <summary>
        /// Two plus symbols
        /// </summary>
        AddDouble
    }
    /// <summary>
    /// Types of contained buttons for GenericEntityEditor derived dataentities
    /// </summary>
    public enum ButtonTypes
    {
        /// <summary>
        /// Edit, Add and Remove
        /// </summary>
        EditAddRemove
        , /// <summary>
        /// Edit and Add
        /// </summary>
        EditAdd
        , /// <summary>
        /// Edit and Remove
        /// </summary>
        EditRemove
        , /// <summary>
        /// Add and Remove
        /// </summary>
        AddRemove
    }
    
}
