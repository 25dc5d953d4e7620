// Stand-in for the ImageCircle plugin (not served here): an Image with a border colour.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public Color BorderColor { get; set; }
    }
}
