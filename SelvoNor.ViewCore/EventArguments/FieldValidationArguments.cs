namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// The result of checking the required fields of the tabs. It starts as Valid.
    /// </summary>
    public class FieldValidationArguments
    {
        public enum FieldValidationEnum
        {
            Valid,
            TabHasMissingFields
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FieldValidationArguments()
        {
            Result = FieldValidationEnum.Valid;
            TabName = string.Empty;
            ResultDescription = string.Empty;
        }

        /// <summary>
        /// The result of the validation
        /// </summary>
        public FieldValidationEnum Result { get; set; }

        /// <summary>
        /// The caption of the tab the result is about
        /// </summary>
        public string TabName { get; set; }

        /// <summary>
        /// A description of what is missing
        /// </summary>
        public string ResultDescription { get; set; }
    }
}
