using System;
using System.Collections.Generic;
using System.Text;
using SelvoNor.ViewCore.Enums;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Describes all the context styles for each context, is used in the viewline mainly.
    /// A context can have 3 styles, Description, Icon and Color.
    /// </summary>
    public class ContextStyleDescriptor
    {
        /// <summary>
        /// The mandatory and optional sets are fixed at construction, and no member changes them
        /// later.
        /// </summary>
        ContextStyleAttribute mandatory;
        ContextStyleAttribute optional;
        /// <summary>
        /// This stays null until the first renaming is added, so lookups must check for null before
        /// using it.
        /// </summary>
        Dictionary<ContextStyleAttribute, string> attributeRenaming;
        string contextName;
        Guid contextID;

        /// <summary>
        /// Constructor initializes the mendatory and optional values for the context
        /// </summary>
        /// <param name="contextName">The name of the context</param>
        /// <param name="contextID">The unique ID of the context.</param>
        /// <param name="mandatory">The mandatory style options for the context (ex: Description is mandatory).</param>
        /// <param name="optional">The optional style options for the context (ex: Color is optional).</param>
        public ContextStyleDescriptor(string contextName, Guid contextID, ContextStyleAttribute mandatory,
            ContextStyleAttribute optional)
        {
            this.contextName = contextName;
            this.contextID = contextID;
            this.mandatory = mandatory;
            this.optional = optional;
        }

        /// <summary>
        /// Can be called to change the name of the attribute. For instance if the context is tax groups then description 
        /// would be called Tax group name instead.
        /// </summary>
        /// <param name="attribute">The attribute that should be renamed</param>
        /// <param name="value">New name of attribute</param>
        public void AddAttributeRenaming(ContextStyleAttribute attribute, string value)
        {
            if (attributeRenaming == null)
            {
                attributeRenaming = new Dictionary<ContextStyleAttribute, string>();
            }

            // A repeated attribute overwrites the earlier name instead of throwing, so the last
            // call for an attribute wins.
            if (attributeRenaming.ContainsKey(attribute))
            {
                attributeRenaming[attribute] = value;
            }
            else
            {
                attributeRenaming.Add(attribute, value);
            }
        }

        /// <summary>
        /// Retrieves the name of the attribute. Uses resources to figure out the name and translate to the correct language.
        /// </summary>
        /// <param name="attribute">The attribute to retrieve style name for.</param>
        /// <returns>The name of the attribute, translated.</returns>
        public string GetAttributeName(ContextStyleAttribute attribute)
        {
            // A renamed attribute takes precedence over the resource text and is returned without
            // translation.
            if (attributeRenaming != null && attributeRenaming.ContainsKey(attribute))
            {
                return attributeRenaming[attribute];
            }
            try
            {
                // The resource key is the enum name, so with a flags value that combines several
                // attributes the key becomes a comma-separated list of names. A missing key can
                // give null rather than an exception.
                return Properties.Resources.ResourceManager.GetString(attribute.ToString());
            }
            catch (Exception)
            {
                // Any failure during the resource lookup falls back to the untranslated enum name,
                // so the method does not throw for lookup errors.
                return attribute.ToString();
            }
        }

        /// <summary>
        /// Converts the context name to a string.
        /// </summary>
        /// <returns>The name of the context.</returns>
        public override string ToString()
        {
            // The context name is what a list or combo box shows for this descriptor, and it is
            // null if null was passed.
            return contextName;
        }
        /// <summary>
        /// Special context GUID to identify context
        /// </summary>
        public Guid ContextID
        {
            get { return contextID; }
        }

        /// <summary>
        /// Specifies what kind of mandatory elements identify / style context
        /// </summary>
        public ContextStyleAttribute Mandatory
        {
            get { return mandatory; }
        }

        /// <summary>
        /// Specifies which options identify / style context
        /// </summary>
        public ContextStyleAttribute Optional
        {
            get { return optional; }
        }
    }
}
