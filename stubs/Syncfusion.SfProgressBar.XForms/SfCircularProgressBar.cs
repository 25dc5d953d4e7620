// Stand-in for Syncfusion's SfCircularProgressBar (not served here): it holds its values in
// bindable properties, so the labels inside it that bind to Progress show the value; nothing is drawn.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public enum EasingEffects { Linear, Cubic }

    public class SfCircularProgressBar : ContentView
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfCircularProgressBar), 0d);
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfCircularProgressBar), 0d);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfCircularProgressBar), 100d);

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public RangeColorCollection RangeColors { get; set; } = new RangeColorCollection();
        public EasingEffects EasingEffect { get; set; }
        public Color ProgressColor { get; set; }
        public int SegmentCount { get; set; }
        public double GapWidth { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 360;
    }

    public class RangeColorCollection : ObservableCollection<RangeColor> { }

    public class RangeColor
    {
        public Color Color { get; set; }
        public double Start { get; set; }
        public double End { get; set; }
        public bool IsGradient { get; set; }
    }
}
