using System;
using System.Drawing;
using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// The parent view descriptor defines a button for the Panel manager.
    /// </summary>
    public class ParentViewDescriptor : EventArgs
    {
        private string text;
        private RecordIdentifier id;
        private ShowParentViewHandler handler;
        private Image image;        

        /// <summary>
        /// Create a button definition for the Panel manager (buttons presented on the left)
        /// </summary>
        /// <param name="id">A unique identifier of this button</param>
        /// <param name="text">The text of this button</param>
        /// <param name="image">The image shown on the left of this button</param>
        /// <param name="handler">The method that is called when the user presses this button</param>
        public ParentViewDescriptor(RecordIdentifier id, string text, Image image, ShowParentViewHandler handler)
        {
            this.text = text;
            this.id = id;
            this.handler = handler;
            this.image = image;
        }

        /// <summary>
        /// Create a button definition for the Panel manager (buttons presented on the left)
        /// </summary>
        /// <param name="id">A unique identifier of this button</param>
        /// <param name="text">The text of this button</param>
        /// <param name="handler">The method that is called when the user presses this button</param>
        public ParentViewDescriptor(RecordIdentifier id, string text, ShowParentViewHandler handler)
        {
            this.text = text;
            this.id = id;
            this.handler = handler;
            this.image = null;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public RecordIdentifier Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Matches the context bar click signature, so it can be attached as a button handler. The
        /// sender and arguments are ignored, and the stored id is passed on instead.
        /// </summary>
        public void OnAction(object sender, ContextBarClickEventArguments args)
        {
            // A descriptor built without a handler gives a button that does nothing.
            if (handler != null)
            {
                handler(id);
            }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }
    }
}
