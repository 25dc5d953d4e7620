// Stand-in for Syncfusion's SfCircularGauge (not served here): scales and pointers are kept as
// given, and a pointer holds its Value in a bindable property; nothing is drawn.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
    public enum PointerType { Bar, Triangle }

    public class SfCircularGauge : View
    {
        public ObservableCollection<Header> Headers { get; set; } = new ObservableCollection<Header>();
        public ObservableCollection<Scale> Scales { get; set; } = new ObservableCollection<Scale>();
        public bool IsCenterAligned { get; set; }
    }

    public class Header
    {
        public string Text { get; set; }
        public Point Position { get; set; }
        public Color ForegroundColor { get; set; }
    }

    public class Scale
    {
        public ObservableCollection<Pointer> Pointers { get; set; } = new ObservableCollection<Pointer>();
        public double StartAngle { get; set; }
        public double SweepAngle { get; set; }
        public Color RimColor { get; set; }
        public double RimThickness { get; set; }
        public double RadiusFactor { get; set; }
        public bool ShowTicks { get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public double Interval { get; set; }
        public double LabelOffset { get; set; }
        public Color LabelColor { get; set; }
        public double LabelFontSize { get; set; }
    }

    public class Pointer : BindableObject
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Pointer), 0d);
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Color Color { get; set; }
        public double AnimationDuration { get; set; }
    }

    public class NeedlePointer : Pointer
    {
        public double Thickness { get; set; }
        public double LengthFactor { get; set; }
        public Color KnobColor { get; set; }
        public Color TailColor { get; set; }
        public double TailLengthFactor { get; set; }
        public PointerType Type { get; set; }
        public double KnobRadius { get; set; }
        public double TailStrokeWidth { get; set; }
        public Color TailStrokeColor { get; set; }
        public Color KnobStrokeColor { get; set; }
        public double KnobStrokeWidth { get; set; }
    }
}
