/*
 * A TextBox whose Text setter and key handling strip framing characters from a track string. Every
 * assignment to Text goes through FilterInput. When StartCharacter, EndCharacter and Seperator are
 * all set and the value begins with StartCharacter, the raw value is kept in LastTrack,
 * ManualEntryOfTrack is cleared, and the text is reduced by the string extension that
 * TrackSeperation selects. While typing, the EndCharacter key reruns that filter on the current
 * text, and NumericOnly limits which keys are accepted.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls
{
    public class MSRTextBox :TextBox
    {
        private IContainer components;

        public MSRTextBox()
        {
            InitializeComponent();
            // Starts true. Only FilterInput clears it, when it filters a value that begins with
            // StartCharacter.
            ManualEntryOfTrack = true;          
        }

        public MSRTextBox(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
            ManualEntryOfTrack = true; 
        }

        public bool NumericOnly { get; set; }
        public TrackSeperation TrackSeperation { get; set; }
        public bool ManualEntryOfTrack { get; set; }
        [Browsable(false)]
        public string StartCharacter { get; set; }
        [Browsable(false)]
        public string EndCharacter { get; set; }
        [Browsable(false)]
        public string Seperator { get; set; }
        [Browsable(false)]
        public string LastTrack { get; set; }

        /// <summary>
        /// Applies the same reduction as FilterInput to any string, with an explicit separation. It
        /// does not touch LastTrack, ManualEntryOfTrack or the box's text. A separation outside the
        /// three cases returns the input unchanged.
        /// </summary>
        public string GetTrack(string track, TrackSeperation separation)
        {
            string result = track;
            switch (separation)
            {
                case TrackSeperation.None:
                    result = result.RemoveStartEndTrack(StartCharacter, EndCharacter);
                    break;
                case TrackSeperation.After:
                    result = result.TrackAfterSeparator(StartCharacter, Seperator, EndCharacter);
                    break;
                case TrackSeperation.Before:
                    result = result.TrackBeforeSeparator(StartCharacter, Seperator, EndCharacter);
                    break;
            }
            return result;
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                FilterInput(value);
            }
        }

        private void FilterInput(string value)
        {
            bool atTheEnd = false;
            // Read before base.Text changes, because the new text may differ in length. If the
            // caret was at the end, it is moved to the new end afterwards.
            if (SelectionStart == Text.Length) //Pre calculated
            {
                atTheEnd = true;
            }

            string textToInsert = value;
            if ((StartCharacter != null) &&
                (EndCharacter != null) &&
                (Seperator != null) &&
                (textToInsert != null) &&
                (textToInsert.StartsWith(StartCharacter)))
            {
                // Keeps the unfiltered value, so the full track is still available after the box
                // shows only the extracted part.
                LastTrack = value;
                ManualEntryOfTrack = false;
                switch (this.TrackSeperation)
                {
                    case TrackSeperation.None:
                        textToInsert = textToInsert.RemoveStartEndTrack(StartCharacter, EndCharacter);
                        break;
                    case TrackSeperation.After:
                        textToInsert = textToInsert.TrackAfterSeparator(StartCharacter, Seperator, EndCharacter);
                        break;
                    case TrackSeperation.Before:
                        textToInsert = textToInsert.TrackBeforeSeparator(StartCharacter, Seperator, EndCharacter);
                        break;
                }
            }           
            
            base.Text = textToInsert;

            if (atTheEnd)
            {
                SelectionStart = Text.Length;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter is marked handled so it is not inserted as a character, but the base handler
            // still sees the event.
            if (e.KeyChar == '\r')
            {
                e.Handled = true; 
                base.OnKeyPress(e);
                return;
            }

            int result;
            string inputkey = e.KeyChar.ToString();
            if (NumericOnly)
            {                
                // Handled set to true rejects the key. The accepted keys are: StartCharacter while
                // the text does not yet contain it, a minus sign, the separator, and any single
                // character int.TryParse accepts, which means the digits 0 to 9.
                e.Handled =
                    !(// Allow the start char to be entered
                    (inputkey == StartCharacter && !Text.Contains(StartCharacter)) || 
                    // Allow the minus sign to be entered
                     inputkey == @"-" ||                     
                     inputkey == Seperator ||
                     // Allow everything that can be parsed into a number
                     int.TryParse(inputkey, out result));
            }
            
            if(inputkey == EndCharacter)
            {
                // If the text begins with StartCharacter, the end character is swallowed and the
                // existing text is filtered in place. This branch runs whether or not NumericOnly
                // accepted the key.
                if (StringExtensions.Left(Text, 1) == StartCharacter || StartCharacter == string.Empty)
                {
                    FilterInput(Text);
                    e.Handled = true;
                }
            }

            base.OnKeyPress(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
