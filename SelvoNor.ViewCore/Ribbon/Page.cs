/*
 * Holds a ribbon page's display text and lookup key, both set once in the constructor and only
 * readable afterwards.
 */
namespace SelvoNor.ViewCore.Ribbon
{
    public class Page
    {
        private string key;
        private string text;

        public Page(string text, string key)
        {
            this.key = key;
            this.text = text;            
        }

        public string Key
        {
            get { return key; }
        }

        public string Text
        {
            get { return text; }
        }

    }
}
