// STAND-IN FOR THE FONTAWESOME.SHARP PACKAGE, WHICH NUGET DOES NOT SERVE HERE. ONLY WHAT THE FORM
// SETS: WITH ICONCHAR.NONE THE BUTTON DRAWS NO ICON, SO IT IS A PLAIN BUTTON.
using System.Drawing;
using System.Windows.Forms;

namespace FontAwesome.Sharp
{
    public enum IconChar { None }

    public enum IconFont { Auto }

    public class IconButton : Button
    {
        public IconChar IconChar { get; set; }
        public Color IconColor { get; set; }
        public IconFont IconFont { get; set; }
    }
}
