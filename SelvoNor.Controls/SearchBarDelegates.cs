using System;

namespace SelvoNor.Controls
{
    /// <summary>
    /// One value of a search bar: the text entered in it.
    /// </summary>
    public class SearchParameterResult
    {
        public SearchParameterResult(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    /// <summary>
    /// Arguments of the search bar events about a condition control the bar does not know itself.
    /// </summary>
    public class UnknownControlArguments : EventArgs
    {
    }

    /// <summary>
    /// Arguments of the search bar event that asks for a condition control it does not know.
    /// </summary>
    public class UnknownControlCreateArguments : EventArgs
    {
    }

    /// <summary>
    /// Arguments of the search bar events about the selection of a condition control it does not
    /// know.
    /// </summary>
    public class UnknownControlSelectionArguments : EventArgs
    {
    }

    public delegate void UnknownControlCreatedDelegate(object sender, UnknownControlCreateArguments args);

    public delegate void UnknownControlDelegate(object sender, UnknownControlArguments args);

    public delegate void UnknownControlSelectionDelegate(object sender, UnknownControlSelectionArguments args);

    public delegate void UnknownControlGetSelectionDelegate(object sender, UnknownControlSelectionArguments args);

    public delegate void UnknownControlSetSelectionDelegate(object sender, UnknownControlSelectionArguments args);
}
