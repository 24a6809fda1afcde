using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Branerex.Controls
{
    /// <summary>
    /// Draws the credits of each day as a line, oldest on the left, from zero at the bottom to the
    /// largest value at the top.
    /// </summary>
    public class ChartControl : FrameworkElement
    {
        /// <summary>
        /// Data must be replaced, not edited in place: AffectsRender redraws only when the property
        /// gets a different list.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(nameof(Data), typeof(IList<(DateTime, decimal)>), typeof(ChartControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Pen LinePen = new Pen(Brushes.SteelBlue, 2);

        public IList<(DateTime, decimal)> Data
        {
            get => (IList<(DateTime, decimal)>)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var points = Data?.OrderBy(point => point.Item1).ToList();
            // Fewer than two points draw nothing; one point would also make step divide by zero.
            if (points == null || points.Count < 2) return;

            // The floor of 1 keeps all-zero days from dividing by zero.
            double max = Math.Max((double)points.Max(point => point.Item2), 1);
            double step = ActualWidth / (points.Count - 1);
            for (int i = 1; i < points.Count; i++)
            {
                drawingContext.DrawLine(LinePen,
                    new Point((i - 1) * step, ActualHeight - ((double)points[i - 1].Item2 / max * ActualHeight)),
                    new Point(i * step, ActualHeight - ((double)points[i].Item2 / max * ActualHeight)));
            }
        }
    }
}
