// Stand-in for Syncfusion's SfChart (not served here): a series reads its points from ItemsSource
// through XBindingPath and YBindingPath; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum ChartColorPalette { Metro, Custom }
    public enum AxisLabelsIntersectAction { None, Hide }

    public class SfChart : View
    {
        public ObservableCollection<ChartSeries> Series { get; set; } = new ObservableCollection<ChartSeries>();
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var seri in Series)
                SetInheritedBindingContext(seri, BindingContext);
        }
    }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public bool EnableTooltip { get; set; }
        public ChartColorModel ColorModel { get; set; }

        /// <summary>The points the series draws: each item's XBindingPath and YBindingPath values.</summary>
        public IEnumerable<KeyValuePair<object, object>> Noktalar()
        {
            return (ItemsSource ?? new object[0]).Cast<object>().Select(x => new KeyValuePair<object, object>(
                x.GetType().GetProperty(XBindingPath).GetValue(x), x.GetType().GetProperty(YBindingPath).GetValue(x)));
        }
    }

    public class ColumnSeries : ChartSeries { }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
    }

    public abstract class ChartAxis
    {
        public ChartAxisTitle Title { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public AxisLabelsIntersectAction LabelsIntersectAction { get; set; }
    }

    public class NumericalAxis : ChartAxis { }

    public class ChartAxisTitle
    {
        public string Text { get; set; }
    }
}
