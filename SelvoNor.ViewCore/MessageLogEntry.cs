using System;
using System.Xml.Linq;
using SelvoNor.Utilities.ErrorHandling;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Represents a single log item in the message log
    /// </summary>
    public class MessageLogEntry
    {
        public MessageLogEntry() {}

        /// <summary>
        /// The date and time this exception occurred.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Represents the message type.
        /// </summary>
        /// <remarks>
        /// Specify a level to indicate the error level.
        /// </remarks>
        public LogMessageType MessageType { get; set; }

        /// <summary>
        /// The message associated with this item
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// A .NET exception if this item is associated with one.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Create an XML element for this item
        /// </summary>
        /// <returns>
        /// An <c>XML</c> element with fields <c>DateTime</c>, <c>MessageType</c> and 
        /// <c>Message</c> set. If an exception was set, the product includes
        /// an <c>Exception</c> element including fields <c>Type</c>, <c>Message</c>,
        /// <c>Source</c> and <c>StackTrace</c>.
        /// </returns>
        public XElement ToXml()
        {
            // The time is written without a time zone, using a 24-hour clock.
            XElement resultElement = new XElement("MessageLogEntry", new XElement("DateTime", DateTime.ToString("yyyy-MM-dd HH:mm:ss")),
                                         new XElement("MessageType", MessageType.ToString()),
                                         new XElement("Message", Message));

            if (Exception != null)
            {
                System.Exception ex = Exception;
                XElement lastnode = resultElement;
                string exceptionElemName = "Exception";
                // Each inner exception is nested inside the element of the exception that wraps
                // it. Only the first element is named Exception; the deeper ones are named
                // InnerException.
                while (ex != null)
                {
                    XElement exNode = new XElement(exceptionElemName,
                                               new XElement("Type", ex.GetType().FullName),
                                               new XElement("Message", ex.Message),
                                               new XElement("Source", ex.Source),
                                               new XElement("StackTrace", ex.StackTrace));

                    lastnode.Add(exNode);
                    lastnode = exNode;

                    ex = ex.InnerException;
                    exceptionElemName = "InnerException";
                }
            }

            return resultElement;
        }

    }
}
