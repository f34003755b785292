/*
 * Draws a ruler strip along one edge of its area, chosen by Dock, with tick marks every 2 units
 * and coloured, labelled markers. The template's "panel" canvas holds two child canvases: ticks
 * are rebuilt on resize or Dock change, and markers are rebuilt on resize or any change to the
 * Markers collection. Each marker's label and line bind to the RulerMarker itself, so changing an
 * existing marker's position, colours, text or visibility updates without a rebuild. Every bound
 * position goes through SnapToGridConverter, the same half-unit grid the ticks are drawn on.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using FirstFloor.XamlSpy.UI.Converters;

namespace FirstFloor.XamlSpy.UI.Controls
{
    public class RulerControl : ControlBase
    {
        /// <summary>
        /// Canvas taken from the template; while it is null both refresh methods return early, and
        /// once set it stops the template being applied twice.
        /// </summary>
        private Canvas panel;
        /// <summary>
        /// Ticks and markers live on separate canvases so each can be cleared and rebuilt without
        /// touching the other.
        /// </summary>
        private Canvas tickPanel;
        private Canvas markerPanel;
        public RulerControl()
            : base("RulerControl")
        {
            // Setting a fresh collection here fires the Markers change callback, so the control is
            // subscribed to CollectionChanged from the start.
            this.Markers = new ObservableCollection<RulerMarker>();
            this.SizeChanged += this.RulerControl_SizeChanged;
        }
        
        /// <summary>
        /// Defaults to Top; a change redraws only the ticks, so markers keep their old layout until
        /// the next resize or collection change.
        /// </summary>
        public static readonly DependencyProperty DockProperty = DependencyProperty.Register("Dock", typeof(Dock), typeof(RulerControl), new PropertyMetadata(Dock.Top, RulerControl_RulerDirectionChanged));
        
        public static readonly DependencyProperty MarkersProperty = DependencyProperty.Register("Markers", typeof(ObservableCollection<RulerMarker>), typeof(RulerControl), new PropertyMetadata(null, RulerControl_MarkersChanged));
        
        private static void RulerControl_RulerDirectionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((RulerControl)o).RefreshTickPanel();
        }
        private static void RulerControl_MarkersChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((RulerControl)o).MarkersChanged((ObservableCollection<RulerMarker>)e.OldValue, (ObservableCollection<RulerMarker>)e.NewValue);
        }
        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so
        /// edits to a replaced collection no longer redraw the ruler; swapping collections does not
        /// itself redraw.
        /// </summary>
        private void MarkersChanged(ObservableCollection<RulerMarker> oldValue, ObservableCollection<RulerMarker> newValue)
        {
            if ((oldValue != null))
            {
                oldValue.CollectionChanged -= this.Markers_CollectionChanged;
            }
            if ((newValue != null))
            {
                newValue.CollectionChanged += this.Markers_CollectionChanged;
            }
        }
        /// <summary>
        /// Any add, remove or reset rebuilds every marker, not just the ones affected.
        /// </summary>
        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RefreshMarkerPanel();
        }
        private void RulerControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RefreshTickPanel();
            this.RefreshMarkerPanel();
        }
        
        public Dock Dock
        {
            get
            {
                return (Dock)(this.GetValue(DockProperty));
            }
            set
            {
                this.SetValue(DockProperty, value);
            }
        }
        public ObservableCollection<RulerMarker> Markers
        {
            get
            {
                return (ObservableCollection<RulerMarker>)(this.GetValue(MarkersProperty));
            }
            set
            {
                this.SetValue(MarkersProperty, value);
            }
        }
        
        /// <summary>
        /// Adds the tick canvas before the marker canvas, so markers render above ticks; if the
        /// template has no "panel" canvas, nothing is drawn.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if ((this.panel != null))
            {
                throw new InvalidOperationException("ControlTemplate has already been applied.");
            }
            this.panel = ((Canvas)(this.GetTemplateChild("panel")));
            if ((this.panel != null))
            {
                this.tickPanel = new Canvas();
                this.markerPanel = new Canvas();
                this.panel.Children.Add(this.tickPanel);
                this.panel.Children.Add(this.markerPanel);
            }
        }
        /// <summary>
        /// Builds a 48-wide label whose text, colours, alignment, visibility and position all bind
        /// to the marker. The snap offset of ±24 is half that width, so the label is centred on its
        /// position; on Left and Right the -90 and 90 rotations turn the width along the vertical
        /// axis.
        /// </summary>
        private FrameworkElement CreateMarker(RulerMarker marker)
        {

            TextBlock textblock = new TextBlock();
            Border border = new Border() { Child = textblock, CornerRadius = new System.Windows.CornerRadius(2), Padding = new System.Windows.Thickness(2, 0, 2, 0) };
            Grid panel = new Grid() { DataContext = marker, Width = 48 };
            panel.Children.Add(border);
            panel.SetBinding(Grid.VisibilityProperty, new Binding() { Path = new PropertyPath("Visible") });  // binding DataContext.Visible to Visibility
            border.SetBinding(Border.BackgroundProperty, new Binding() { Path = new PropertyPath("Background"), Converter = new ColorToBrushConverter() });  // binding DataContext.Background to Background
            border.SetBinding(HorizontalAlignmentProperty, new Binding() { Path = new PropertyPath("HorizontalContentAlignment") });  // binding DataContext.HorizontalContentAlignment to HorizontalAlignment
            textblock.SetBinding(TextBlock.TextProperty, new Binding() { Path = new PropertyPath("Text") });  // binding DataContext.Text to Text
            textblock.SetBinding(TextBlock.ForegroundProperty,
                new Binding
                {
                    Path = new PropertyPath("Foreground"),
                    Converter = new ColorToBrushConverter()
                });  // binding DataContext.Foreground to Foreground
            // Left: a -90 rotation about the top-left corner makes the label run upward from its
            // Canvas.Top, so the offset is +24. For example, position 100 snaps to 100.5 + 24 =
            // 124.5, and the label covers 76.5 to 124.5.
            if ((this.Dock == Dock.Left))
            {
                // left
                if (!marker.Embed)
                {
                    Canvas.SetLeft(panel, 16);
                }
                panel.RenderTransform = new RotateTransform() { Angle = -90 };
                panel.SetBinding(Canvas.TopProperty,
                    new Binding()
                    {
                        Path = new PropertyPath("Position"),
                        Converter = new SnapToGridConverter(),
                        ConverterParameter = 24d
                    });  // binding DataContext.Position to Canvas.Top
            }
            else if ((this.Dock == Dock.Top))
            {
                // top
                if (!marker.Embed)
                {
                    // Non-embedded labels sit below the 16-unit tick band; embedded ones stay at
                    // the top edge, inside it.
                    Canvas.SetTop(panel, 16);
                }
                // Top: position 100 gives Canvas.Left 100.5 - 24 = 76.5, so the 48-wide label
                // spans 76.5 to 124.5, centred on the tick at 100.5.
                panel.SetBinding(Canvas.LeftProperty,
                    new Binding()
                    {
                        Path = new PropertyPath("Position"),
                        Converter = new SnapToGridConverter(),
                        ConverterParameter = -24d
                    });  // binding DataContext.Position to Canvas.Left
            }
            else if ((this.Dock == Dock.Right))
            {
                // right
                panel.RenderTransform = new RotateTransform() { Angle = 90 };
                // A 90 rotation makes the label run downward from Canvas.Top, so the offset is
                // -24; here only embedded labels are moved 16 across.
                panel.SetBinding(Canvas.TopProperty,
                    new Binding()
                    {
                        Path = new PropertyPath("Position"),
                        Converter = new SnapToGridConverter(),
                        ConverterParameter = -24d
                    });  // binding DataContext.Position to Canvas.Top
                if (marker.Embed)
                {
                    Canvas.SetLeft(panel, 16);
                }
            }
            else
            {
                // Bottom uses the same -24 horizontal centring as Top.
                panel.SetBinding(Canvas.LeftProperty,
                    new Binding()
                    {
                        Path = new PropertyPath("Position"),
                        Converter = new SnapToGridConverter(),
                        ConverterParameter = -24d
                    });  // binding DataContext.Position to Canvas.Left
                if (marker.Embed)
                {
                    // Embedded: the label's top is set 3 units plus the text's current
                    // ActualHeight above the band edge at 16. Not embedded: it is raised by that
                    // height above y 0.
                    Canvas.SetTop(panel, 16 - textblock.ActualHeight - 3);
                }
                else
                {
                    // bottom, embed = false
                    Canvas.SetTop(panel, -textblock.ActualHeight);
                }
            }
            return panel;
        }
        /// <summary>
        /// Clears the marker canvas and builds a line and label for each marker; it does nothing
        /// before the template is applied or while Width or Height is 0.
        /// </summary>
        private void RefreshMarkerPanel()
        {
            if (((this.panel == null) ||
                ((this.Width == 0) || (this.Height == 0))))
            {
                return;
            }
            this.markerPanel.Children.Clear();
            if (this.Markers != null)
            {
                foreach (RulerMarker marker in this.Markers)
                {
                    this.RefreshLine(marker);
                }
            }
        }
        /// <summary>
        /// Adds a 1-wide line at the marker's snapped position, then its label, then, for linked
        /// markers, a thick bar running to the linked marker's position.
        /// </summary>
        private void RefreshLine(RulerMarker marker)
        {
            // MaxWidth and MaxHeight set how far a StretchLine marker reaches beyond the 16-unit
            // band.
            double w = this.MaxWidth;
            double h = this.MaxHeight;
            // One binding serves both ends of the line, so it stays perpendicular to the ruler at
            // the snapped position.
            Binding alignment = new Binding() { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter() };
            Line line = new Line() { StrokeThickness = 1, DataContext = marker };
            line.SetBinding(Line.VisibilityProperty, new Binding() { Path = new PropertyPath("Visible") });  // binding DataContext.Visible to Visibility
            line.SetBinding(Shape.StrokeProperty, new Binding() { Path = new PropertyPath("Background"), Converter = new ColorToBrushConverter() });  // binding DataContext.Background to Stroke
            if ((this.Dock == Dock.Left))
            {
                // left
                line.X1 = 0;
                // Left: the line starts at the outer edge 0 and runs to the band edge 16, or
                // across MaxWidth when stretched.
                line.X2 = (marker.StretchLine ? w : 16);
                line.SetBinding(Line.Y1Property, alignment);
                line.SetBinding(Line.Y2Property, alignment);
            }
            else if ((this.Dock == Dock.Top))
            {
                // top
                line.Y1 = 0;
                // Top: the same layout as Left, but vertical, using MaxHeight.
                line.Y2 = (marker.StretchLine ? h : 16);
                line.SetBinding(Line.X1Property, alignment);
                line.SetBinding(Line.X2Property, alignment);
            }
            else if ((this.Dock == Dock.Right))
            {
                // right
                line.X1 = (marker.StretchLine ? -w : 0);
                // Right: the band runs from 0 to 16, and a stretched line extends to negative X,
                // back over the area beside the ruler.
                line.X2 = 16;
                line.SetBinding(Line.Y1Property, alignment);
                line.SetBinding(Line.Y2Property, alignment);
            }
            else
            {
                // bottom
                line.Y1 = (marker.StretchLine ? -h : 0);
                // Bottom: like Right, a stretched line extends to negative Y.
                line.Y2 = 16;
                line.SetBinding(Line.X1Property, alignment);
                line.SetBinding(Line.X2Property, alignment);
            }
            this.markerPanel.Children.Add(line);
            this.markerPanel.Children.Add(this.CreateMarker(marker));
            // A 5-wide stroke centred half its width in from an edge lies flush with it: 16 - 2.5
            // = 13.5 covers 11 to 16, and 2.5 covers 0 to 5.
            double lineWidth = 5;
            if ((marker.LinkedMarker != null))
            {
                // Drawn half transparent with ZIndex 1, so it sits over the other marker visuals
                // while they stay visible through it.
                Line linkedLine = new Line() { DataContext = marker, StrokeThickness = lineWidth, Opacity = 0.5 };
                Canvas.SetZIndex(linkedLine, 1);
                linkedLine.SetBinding(Shape.StrokeProperty, new Binding() { Path = new PropertyPath("Background"), Converter = new ColorToBrushConverter() });  // binding DataContext.Background to Stroke
                if (((this.Dock == Dock.Left) || (this.Dock == Dock.Right)))
                {
                    if ((this.Dock == Dock.Left))
                    {
                        linkedLine.X1 = 16 - lineWidth / 2;
                        linkedLine.X2 = 16 - lineWidth / 2;
                    }
                    else
                    {
                        linkedLine.X1 = lineWidth / 2;
                        linkedLine.X2 = lineWidth / 2;
                    }
                    linkedLine.SetBinding(Line.Y1Property, new Binding() { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter() });
                    // Runs along the ruler from this marker's snapped position to the linked
                    // marker's snapped position, and follows either marker as it moves.
                    linkedLine.SetBinding(Line.Y2Property, new Binding() { Path = new PropertyPath("LinkedMarker.Position"), Converter = new SnapToGridConverter() });
                }
                else
                {
                    if ((this.Dock == Dock.Top))
                    {
                        linkedLine.Y1 = 16 - lineWidth / 2;
                        linkedLine.Y2 = 16 - lineWidth / 2;
                    }
                    else
                    {
                        linkedLine.Y1 = lineWidth / 2;
                        linkedLine.Y2 = lineWidth / 2;
                    }
                    linkedLine.SetBinding(Line.X1Property, new Binding() { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter() });
                    linkedLine.SetBinding(Line.X2Property, new Binding() { Path = new PropertyPath("LinkedMarker.Position"), Converter = new SnapToGridConverter() });
                }
                this.markerPanel.Children.Add(linkedLine);
            }
        }
        /// <summary>
        /// Clears and redraws the ticks along the ruler's length, using Height for Left and Right
        /// docks and Width otherwise.
        /// </summary>
        private void RefreshTickPanel()
        {
            double panelSize = this.Width;
            if (((this.Dock == Dock.Left) || (this.Dock == Dock.Right)))
            {
                panelSize = this.Height;
            }
            if (((this.panel == null) || (panelSize == 0)))
            {
                return;
            }
            this.tickPanel.Children.Clear();
            // Ticks are every 2 units, so only even values of i are drawn; with a length of 120, i
            // runs 0, 2, ..., 118.
            for (int i = 0; (i < panelSize); i += 2)
            {
                FrameworkElement textblock = null;
                double lineLength;
                // Multiples of 50 are major ticks and get a text label, except at 0. Other
                // multiples of 10 share the major length of 7, and the rest are 3 long. For
                // example, 50 and 100 are labelled, 60 is 7 long and 62 is 3 long.
                if (((i % 50) == 0))
                {
                    lineLength = 7;  // major
                    if ((i > 0))
                    {
                        // The label reuses CreateMarker, so it gets the same centring on its tick
                        // as marker labels.
                        textblock = this.CreateMarker(new RulerMarker(null, false, true) { Position = i, Text = i.ToString(CultureInfo.InvariantCulture) });  // marker
                        this.tickPanel.Children.Add(textblock);
                    }
                }
                else if (((i % 10) == 0))
                {
                    lineLength = 7;  // middle
                }
                else
                {
                    lineLength = 3;  // minor
                }
                Line line = new Line() { Stroke = new SolidColorBrush(Colors.Gray), StrokeThickness = 0.5 };
                if ((this.Dock == Dock.Left))
                {
                    // The half-unit shift matches SnapToGridConverter's +0.5, so tick lines and
                    // marker lines share the same grid.
                    line.Y1 = i + 0.5;
                    line.Y2 = (i + 0.5);
                    // On Left and Top, ticks grow from the inner edge at 16 toward the outside; on
                    // Right and Bottom, they grow from 0.
                    line.X1 = 16;
                    line.X2 = (16 - lineLength);
                }
                else if ((this.Dock == Dock.Top))
                {
                    line.X1 = i + 0.5;
                    line.X2 = (i + 0.5);
                    line.Y1 = 16;
                    line.Y2 = (16 - lineLength);
                }
                else if ((this.Dock == Dock.Right))
                {
                    line.Y1 = i + 0.5;
                    line.Y2 = (i + 0.5);
                    line.X1 = 0;
                    line.X2 = lineLength;
                }
                else
                {
                    line.X1 = i + 0.5;
                    line.X2 = (i + 0.5);
                    line.Y1 = 0;
                    line.Y2 = lineLength;
                }
                this.tickPanel.Children.Add(line);
            }
        }
    }
}
