// Stand-in for Syncfusion's SfRadioGroup and SfRadioButton (not served here): the group keeps one
// button checked and answers CheckedItem; nothing is drawn.
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfRadioGroup : StackLayout
    {
        public SfRadioButton CheckedItem => Children.OfType<SfRadioButton>().FirstOrDefault(x => x.IsChecked);

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            child.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(SfRadioButton.IsChecked) || !((SfRadioButton)s).IsChecked)
                    return;
                foreach (var diger in Children.OfType<SfRadioButton>().Where(x => x != s))
                    diger.IsChecked = false;
            };
        }
    }

    public class SfRadioButton : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfRadioButton), false);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get; set; }
        public Color CheckedColor { get; set; }
    }
}
