/*
 * A small square button whose icon and background colour follow a chosen action type, with images
 * shared between all instances through lazily filled static caches. Setting Context is the single
 * step that configures a button: it puts a plain icon into the base image and picks a colour,
 * while the overridden Image property reports a composite image for the same type and ignores
 * assignments. GetImage is public, so other code can fetch the composite image for a type without
 * creating a button.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls.Properties;
using SelvoNor.Controls.SupportControls;
using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls
{
    public class ContextButton : ContextButtonButton
    {
        /// <summary>
        /// Each cache is filled on first request and from then on the same Image instance is
        /// returned to every caller and every button.
        /// </summary>
        private static Image PlusImageCache;
        private static Image PlusButtonImageCache;
        private static Image EditImageCache;
        private static Image EditButtonImageCache;
        private static Image MoveUpImageCache;
        private static Image MoveDownImageCache;
        private static Image DeleteImageCache;
        private static Image DeleteButtonImageCache;
        private static Image PlusDoubleImageCache;
        private static Image PlusDoubleButtonImageCache;

        private ButtonType context;

        /// <summary>
        /// Context is set last so its setter runs, and a new button starts with the add icon and
        /// the green colour.
        /// </summary>
        public ContextButton()
        {
            this.MaximumSize = new Size(24, 24);
            this.MinimumSize = new Size(23, 23);
            this.Size = new Size(23, 23);
            this.Text = string.Empty;
            this.Context = ButtonType.Add;
        }

        [Browsable(true), Category("Behavior")]
        public ButtonType Context
        {
            get
            {
                return this.context;
            }
            set
            {
                // Assigning base.Image bypasses the overridden Image setter below, which discards
                // any value.
                this.context = value;

                // set the image of the button based on the selected icon
                base.Image = GetButtonImage(this.context);

                // set the color of the container
                switch (this.context)
                {
                    case ButtonType.Edit:
                        this.ContextColor = ColorPalette.MustardLight;
                        break;
                    case ButtonType.Add:
                    case ButtonType.AddDouble:
                        this.ContextColor = ColorPalette.GreenLight;
                        break;
                    case ButtonType.Remove:
                        this.ContextColor = ColorPalette.RedLight;
                        break;
                    // MoveUp, MoveDown and any other type get a transparent colour.
                    default:
                        this.ContextColor = Color.Transparent;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads return the composite image for the current Context rather than the icon held by
        /// the base, and writes are discarded so that only Context decides what the button shows.
        /// </summary>
        public override Image Image
        {
            get
            {
                return GetImage(this.Context);
            }
            set
            {
            }
        }

        /// <summary>
        /// Edit, Add, Remove and AddDouble map to their bare resource icons; every other type falls
        /// through to GetImage, which gives the arrow images for MoveUp and MoveDown and null for
        /// any type it does not list.
        /// </summary>
        private static Image GetButtonImage(ButtonType type)
        {
            switch (type)
            {
                case ButtonType.Edit:
                    if (EditButtonImageCache == null)
                    {
                        EditButtonImageCache = Resources.edit_white;
                    }
                    return EditButtonImageCache;
                case ButtonType.Add:
                    if (PlusButtonImageCache == null)
                    {
                        PlusButtonImageCache = Resources.add_white;
                    }
                    return PlusButtonImageCache;
                case ButtonType.Remove:
                    if (DeleteButtonImageCache == null)
                    {
                        DeleteButtonImageCache = Resources.delete_white;
                    }
                    return DeleteButtonImageCache;
                case ButtonType.AddDouble:
                    if (PlusDoubleButtonImageCache == null)
                    {
                        PlusDoubleButtonImageCache = Resources.add_double;
                    }
                    return PlusDoubleButtonImageCache;
            }

            return GetImage(type);
        }

        public static Image GetImage(ButtonType type)
        {
            // Add, Edit, Remove and AddDouble images are built by GenerateButtonImage from the
            // matching palette colour and icon at 21 by 21, while the arrows are taken from
            // resources as they are.
            switch (type)
            {
                case ButtonType.Add:
                    if (PlusImageCache == null)
                    {
                        PlusImageCache = GenerateButtonImage(ColorPalette.GreenLight, Resources.add_white, 21, 21);
                    }
                    return PlusImageCache;
                case ButtonType.Edit:
                    if (EditImageCache == null)
                    {
                        EditImageCache = GenerateButtonImage(ColorPalette.MustardLight, Resources.edit_white, 21, 21);
                    }
                    return EditImageCache;
                case ButtonType.MoveUp:
                    if (MoveUpImageCache == null)
                    {
                        MoveUpImageCache = Resources.UpArrow16;
                    }
                    return MoveUpImageCache;
                case ButtonType.MoveDown:
                    if (MoveDownImageCache == null)
                    {
                        MoveDownImageCache = Resources.DownArrow16;
                    }
                    return MoveDownImageCache;
                case ButtonType.Remove:
                    if (DeleteImageCache == null)
                    {
                        DeleteImageCache = GenerateButtonImage(ColorPalette.RedLight, Resources.delete_white, 21, 21);
                    }
                    return DeleteImageCache;
                case ButtonType.AddDouble:
                    if (PlusDoubleImageCache == null)
                    {
                        PlusDoubleImageCache = GenerateButtonImage(ColorPalette.GreenLight, Resources.add_double, 21, 21);
                    }
                    return PlusDoubleImageCache;
            }
            // Types without a case return null, so callers of GetImage and of GetButtonImage may
            // get no image.
            return null;
        }
    }
}
