using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// The AuditDescriptor defines an idenifier for an audit source and its properties.
    /// The descriptor is used whenever the view needs to access the Audit data for a particular source.
    /// The DisplaysOneRecordOnly property decides if the logfiles should only contain the one record or all records from this source.
    /// </summary>
    public class AuditDescriptor
    {
        /// <summary>
        /// The identifier is stored as passed and is never replaced, so the descriptor keeps one
        /// source identity for its whole life.
        /// </summary>
        private RecordIdentifier identifier;
        string name;
        /// <summary>
        /// This is false unless the four-argument constructor sets it, so a source shows a list of
        /// all its records by default.
        /// </summary>
        bool displaysOneRecordOnly;
        string description;

        /// <summary>
        /// Creates a new AuditDescriptor based on the arguments passed
        /// </summary>
        /// <param name="name">The name of the audit source</param>
        /// <param name="identifier">The unique identifier for this descriptor</param>
        /// <param name="description">Description of the auditable source</param>
        /// <param name="displaysOneRecordOnly">If the auditable source only displays the one record argument</param>
        public AuditDescriptor(string name, RecordIdentifier identifier, string description, bool displaysOneRecordOnly)
        {
            this.name = name;
            // None of the arguments are checked, so a null name, identifier or description is kept
            // and returned by the getters unchanged.
            this.identifier = identifier;            
            this.displaysOneRecordOnly = displaysOneRecordOnly;
            this.description = description;
        }

        /// <summary>
        /// Creates a new AuditDescriptor based on the arguments passed
        /// </summary>
        /// <param name="name">The name of the audit source</param>
        /// <param name="identifier">The unique identifier for this descriptor</param>
        /// <param name="description">Description of the auditable source</param>
        public AuditDescriptor(string name, RecordIdentifier identifier, string description)
            : this(name, identifier, description, false)
        {
        }

        /// <summary>
        /// Name of the the source for the audit
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Description of the the source for the audit
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Defines if the audit source should only display the one record selected.
        /// If this is set to false then the log file for the audit source will display a list 
        /// of all records in the source with a link to each individual audit-log
        /// Use this property to determine if the form has to display a list or just the one log.
        /// </summary>
        public bool DisplaysOneRecordOnly
        {
            // When this is true the view shows the single log for the selected record, and when it
            // is false it shows a list that links to each record's log.
            get { return displaysOneRecordOnly; }
        }

        /// <summary>
        /// Returns the Unique Identifier 
        /// </summary>
        public RecordIdentifier Identifier
        {
            get { return identifier; }
        }
    }
}
