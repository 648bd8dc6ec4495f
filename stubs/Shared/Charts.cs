// Stand-in for the HSUCF chart library (HSUCF.WPF.Charts): plain data classes, and a chart that
// draws the first series as one line with its first and last labels and its highest value.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace HSUCF.WPF.Charts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    public class LineSeries
    {
        public IList<double> Values { get; set; }

        public double PointGeometrySize { get; set; }
    }

    public class SeriesCollection : List<LineSeries>
    {
    }

    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register("Series",
            typeof(SeriesCollection), typeof(CartesianChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnSeriesChanged));

        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register("Labels",
            typeof(IList<string>), typeof(CartesianChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YFormatterProperty = DependencyProperty.Register("YFormatter",
            typeof(Func<double, string>), typeof(CartesianChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public IList<string> Labels
        {
            get { return (IList<string>)GetValue(LabelsProperty); }
            set { SetValue(LabelsProperty, value); }
        }

        public Func<double, string> YFormatter
        {
            get { return (Func<double, string>)GetValue(YFormatterProperty); }
            set { SetValue(YFormatterProperty, value); }
        }

        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (CartesianChart)d;
            var series = e.NewValue as SeriesCollection;
            var values = series == null ? null : series.FirstOrDefault()?.Values as INotifyCollectionChanged;
            if (values != null)
            {
                values.CollectionChanged += (s, a) => chart.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            IList<double> values = Series == null ? null : Series.FirstOrDefault()?.Values;
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (values == null || values.Count == 0)
            {
                return;
            }
            double max = Math.Max(values.Max(), 1);
            double step = values.Count > 1 ? ActualWidth / (values.Count - 1) : 0;
            var pen = new Pen(Brushes.SteelBlue, 1.5);
            for (int i = 1; i < values.Count; i++)
            {
                dc.DrawLine(pen, new Point((i - 1) * step, ActualHeight * (1 - values[i - 1] / max)),
                    new Point(i * step, ActualHeight * (1 - values[i] / max)));
            }
            DrawText(dc, YFormatter == null ? max.ToString() : YFormatter(max), new Point(0, 0));
            if (Labels != null && Labels.Count > 0)
            {
                DrawText(dc, Labels[0], new Point(0, ActualHeight - 14));
                DrawText(dc, Labels[Labels.Count - 1], new Point(Math.Max(ActualWidth - 60, 0), ActualHeight - 14));
            }
        }

        private void DrawText(DrawingContext dc, string text, Point at)
        {
            dc.DrawText(new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip), at);
        }
    }
}
