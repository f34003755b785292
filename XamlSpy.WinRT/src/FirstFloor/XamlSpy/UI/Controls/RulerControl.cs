/*
 * Draws a ruler strip along one edge of its area, picked by Dock. UpdateRuler fills one canvas
 * with tick lines and number labels. UpdatePanel fills a second canvas, drawn above the first,
 * with a line, a label and an optional linked bar for each entry in Markers. OnApplyTemplate
 * creates both canvases inside the template's marker panel, and until then every redraw returns
 * early. A size change redraws both canvases, a Dock change redraws only the ticks, and edits to
 * the marker collection redraw only the markers.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using FirstFloor.XamlSpy.UI.Converters;

namespace FirstFloor.XamlSpy.UI.Controls {
	/// <summary>
	///   Represents Ruler Control.
	/// </summary>
	public class RulerControl : ControlBase {
		/// <summary>
		/// Template part that hosts both canvases; while it is null, every update does nothing.
		/// </summary>
		private Canvas markerPanel;
		/// <summary>
		/// Holds the ticks and number labels; each UpdateRuler call clears and refills it.
		/// </summary>
		private Canvas linePanel;
		/// <summary>
		/// Holds marker lines, labels and linked bars; it is added after linePanel so it draws on
		/// top, and each UpdatePanel call clears it.
		/// </summary>
		private Canvas linePanelTop;

		/// <summary>
		///   Identifies the <see cref = "Dock" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty DockProperty = DependencyProperty.Register("Dock", typeof(Dock), typeof(RulerControl), new PropertyMetadata(Dock.Top, OnDockChanged));

		/// <summary>
		///   Identifies the <see cref = "Markers" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty MarkersProperty = DependencyProperty.Register("Markers", typeof(ObservableCollection<RulerMarker>), typeof(RulerControl), new PropertyMetadata(null, OnMarkersChanged));

		/// <summary>
		/// Starts with an empty marker list and redraws ticks and markers whenever its size changes.
		/// </summary>
		public RulerControl() : base("RulerControl") {
			// Setting the property runs OnMarkersChanged, which subscribes to this collection so
			// that additions and removals redraw the markers.
			this.Markers = new ObservableCollection<RulerMarker>();
			this.SizeChanged += OnRulerSizeChanged;
		}

		public Dock Dock {
			get { return (Dock)GetValue(DockProperty); }
			set { SetValue(DockProperty, value); }
		}

		public ObservableCollection<RulerMarker> Markers {
			get { return (ObservableCollection<RulerMarker>)GetValue(MarkersProperty); }
			set { SetValue(MarkersProperty, value); }
		}

		private static void OnDockChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			var control = (RulerControl)sender;

			control.UpdateRuler();
		}

		private static void OnMarkersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			var control = (RulerControl)sender;

			control.OnMarkerPropertyChanged((ObservableCollection<RulerMarker>)e.OldValue, (ObservableCollection<RulerMarker>)e.NewValue);
		}

		/// <summary>
		/// Moves the CollectionChanged subscription from the replaced collection to the new one, so
		/// only the current Markers collection triggers redraws; either argument may be null.
		/// </summary>
		private void OnMarkerPropertyChanged(ObservableCollection<RulerMarker> oldCollection, ObservableCollection<RulerMarker> newCollection) {
			if (oldCollection != null) {
				oldCollection.CollectionChanged -= OnCollectionChanged;
			}

			if (newCollection != null) {
				newCollection.CollectionChanged += OnCollectionChanged;
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			UpdatePanel();
		}

		private void OnRulerSizeChanged(object sender, SizeChangedEventArgs e) {
			UpdateRuler();
			UpdatePanel();
		}

		protected override void OnApplyTemplate() {
			// A second template application throws, because the canvases already sit in the first
			// marker panel.
			if (this.markerPanel != null) {
				throw new InvalidOperationException(Strings.NotSupported_TemplateChange);
			}

			this.markerPanel = (Canvas)GetTemplateChild("PART_MarkerPanel");

			// With no PART_MarkerPanel in the template, no canvases are made and the ruler stays
			// blank.
			if (this.markerPanel != null) {
				this.linePanel = new Canvas();
				this.linePanelTop = new Canvas();

				this.markerPanel.Children.Add(this.linePanel);
				this.markerPanel.Children.Add(this.linePanelTop);
			}
		}

		/// <summary>
		/// Builds a 48-wide label whose text, colours, visibility and alignment are bound to the
		/// marker through DataContext, then places it by Dock. Left and Right rotate it by -90 or
		/// 90 degrees and bind Canvas.Top to Position; Top and Bottom bind Canvas.Left. Each passes
		/// through SnapToGridConverter, with 24 for Left and -24 for the other sides. Embed moves
		/// the label across the 16-unit band, and each side uses it differently.
		/// </summary>
		private FrameworkElement CreateMarker(RulerMarker marker) {
			var textBlock = new TextBlock();
			var innerBorder = new Border { Child = textBlock, CornerRadius = new CornerRadius(2d), Padding = new Thickness(2, 0, 2, 0) };

			// We need a control around the actual border to make sure it shows /above/ itself and not /underneat/ the dock panel.
			var placeholder = new Grid { DataContext = marker, Width = 48 };
			placeholder.Children.Add(innerBorder);

			placeholder.SetBinding(UIElement.VisibilityProperty, new Binding { Path = new PropertyPath("TextVisibility") });

			innerBorder.SetBinding(Border.BackgroundProperty, new Binding { Path = new PropertyPath("Background"), Converter = new ColorToBrushConverter() });
			innerBorder.SetBinding(HorizontalAlignmentProperty, new Binding { Path = new PropertyPath("TextAlignment") });

			textBlock.SetBinding(TextBlock.TextProperty, new Binding { Path = new PropertyPath("Text") });
			textBlock.SetBinding(TextBlock.ForegroundProperty, new Binding { Path = new PropertyPath("Foreground"), Converter = new ColorToBrushConverter() });

			if (this.Dock == Dock.Left) {
				if (!marker.Embed) {
					Canvas.SetLeft(placeholder, 16);
				}

				placeholder.RenderTransform =	new RotateTransform { Angle = -90 };
				placeholder.SetBinding(Canvas.TopProperty, new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter(), ConverterParameter = 24d });
			} else if(this.Dock == Dock.Top) {
				if (!marker.Embed) {
					Canvas.SetTop(placeholder, 16);
				}

				placeholder.SetBinding(Canvas.LeftProperty, new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter(), ConverterParameter = -24d });
			}else if(this.Dock == Dock.Right) {
				placeholder.RenderTransform =	new RotateTransform { Angle = 90 };
				placeholder.SetBinding(Canvas.TopProperty, new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter(), ConverterParameter = -24d });

				if(marker.Embed) {
					Canvas.SetLeft(placeholder, 16);
				}
			}else {
				// Bottom, the fallback for any other Dock value: the label is raised by the text
				// block's ActualHeight, read once here when the label is built.
				placeholder.SetBinding(Canvas.LeftProperty, new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter(), ConverterParameter = -24d });

				if (marker.Embed) {
					Canvas.SetTop(placeholder, 16 - textBlock.ActualHeight - 3);
				} else {
					Canvas.SetTop(placeholder, -textBlock.ActualHeight);
				}
			}

			return placeholder;
		}

		/// <summary>
		/// Rebuilds all marker visuals from scratch. It returns early when there is no template or
		/// when the explicit Width or Height is zero.
		/// </summary>
		private void UpdatePanel() {
			if (this.markerPanel == null || this.Width == 0 || this.Height == 0) {
				return;
			}

			this.linePanelTop.Children.Clear();

			if (this.Markers != null) {
				foreach (var marker in this.Markers) {
					UpdatePanel(marker);
				}
			}
		}

		/// <summary>
		/// Adds one marker's guide line and label, plus a bar to its linked marker if there is one.
		/// Both ends of the line follow the snapped Position along the ruler, so the line runs
		/// across the ruler. Across the ruler it spans the 16-unit depth, or reaches MaxWidth or
		/// MaxHeight when StretchLine is set, on the side facing away from the Dock edge.
		/// </summary>
		private void UpdatePanel(RulerMarker marker) {
			var maxWidth = MaxWidth;
			var maxHeight = MaxHeight;


			var positionOffsetBinding = new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter() };
			var line = new Line { StrokeThickness = 1, DataContext = marker };

			line.SetBinding(UIElement.VisibilityProperty, new Binding { Path = new PropertyPath("LineVisibility") });
			line.SetBinding(Shape.StrokeProperty, new Binding { Path = new PropertyPath("Background"), Converter = new ColorToBrushConverter() });

			if (this.Dock == Dock.Left) {
				line.X1 = 0;
				line.X2 = marker.StretchLine ? maxWidth : 16;

				line.SetBinding(Line.Y1Property, positionOffsetBinding);
				line.SetBinding(Line.Y2Property, positionOffsetBinding);
			}else if (this.Dock == Dock.Top) {
				line.Y1 = 0;
				line.Y2 = marker.StretchLine ? maxHeight : 16;

				line.SetBinding(Line.X1Property, positionOffsetBinding);
				line.SetBinding(Line.X2Property, positionOffsetBinding);
			} else if (this.Dock == Dock.Right) {
				line.X1 = marker.StretchLine ? -maxWidth : 0;
				line.X2 = 16;

				line.SetBinding(Line.Y1Property, positionOffsetBinding);
				line.SetBinding(Line.Y2Property, positionOffsetBinding);
			} else {
				line.Y1 = marker.StretchLine ? -maxHeight : 0;
				line.Y2 = 16;

				line.SetBinding(Line.X1Property, positionOffsetBinding);
				line.SetBinding(Line.X2Property, positionOffsetBinding);
			}

			this.linePanelTop.Children.Add(line);
			this.linePanelTop.Children.Add(CreateMarker(marker));

			// Half of this thickness sets the bar's offset: 16 - 5/2 = 13.5 for Left and Top, and
			// 2.5 for Right and Bottom, so the 5-unit bar lies fully inside the 16-unit band.
			const double LinkedMarkerSize = 5;

			if (marker.LinkedMarker != null) {
				// A half-transparent bar runs along the ruler from this marker's Position to
				// LinkedMarker.Position, and ZIndex 1 lifts it above the lines and labels.
				var markerLine = new Line { DataContext = marker, StrokeThickness = LinkedMarkerSize, Opacity = 0.5 };

				Canvas.SetZIndex(markerLine, 1);

				markerLine.SetBinding(Shape.StrokeProperty, new Binding { Path = new PropertyPath("Background"), Converter = new ColorToBrushConverter() });

				if (this.Dock == Dock.Left || this.Dock == Dock.Right) {
					if (this.Dock == Dock.Left) {
						markerLine.X1 = 16 - LinkedMarkerSize / 2d;
						markerLine.X2 = 16 - LinkedMarkerSize / 2d;
					} else {
						markerLine.X1 = LinkedMarkerSize / 2d;
						markerLine.X2 = LinkedMarkerSize / 2d;
					}

					markerLine.SetBinding(Line.Y1Property, new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter() });
					markerLine.SetBinding(Line.Y2Property, new Binding { Path = new PropertyPath("LinkedMarker.Position"), Converter = new SnapToGridConverter() });
				}else {
					if (this.Dock == Dock.Top) {
						markerLine.Y1 = 16 - LinkedMarkerSize / 2d;
						markerLine.Y2 = 16 - LinkedMarkerSize / 2d;
					} else {
						markerLine.Y1 = LinkedMarkerSize / 2d;
						markerLine.Y2 = LinkedMarkerSize / 2d;
					}

					markerLine.SetBinding(Line.X1Property, new Binding { Path = new PropertyPath("Position"), Converter = new SnapToGridConverter() });
					markerLine.SetBinding(Line.X2Property, new Binding { Path = new PropertyPath("LinkedMarker.Position"), Converter = new SnapToGridConverter() });
				}

				this.linePanelTop.Children.Add(markerLine);
			}
		}

		/// <summary>
		/// Rebuilds the ticks along the ruler's length, which is Width for Top and Bottom and
		/// Height for Left and Right, placing one every 2 units. Multiples of 10 get 7-unit ticks
		/// and multiples of 50 also get a label; all other ticks are 3 units. For a length of 120,
		/// ticks fall at 0, 2, ..., 118 with labels at 50 and 100, and 0 gets no label.
		/// </summary>
		private void UpdateRuler() {
			var value = this.Width;
			if (this.Dock == Dock.Left || this.Dock == Dock.Right) {
				value = this.Height;
			}

			if (this.markerPanel == null || value == 0) {
				return;
			}

			this.linePanel.Children.Clear();

			for (int i = 0; i < value; i += 2) {
				double length;
				if (i % 50 == 0) {
					length = 7;
					if (i > 0) {
						// Labels reuse CreateMarker, so they get the same Dock placement and
						// snapping as markers.
						this.linePanel.Children.Add(CreateMarker(new RulerMarker(null, false, true) { Position = i, Text = i.ToString(CultureInfo.InvariantCulture) }));
					}
				}else if(i % 10 == 0) {
					length = 7;
				} else {
					length = 3;
				}

				Line line = new Line { Stroke = new SolidColorBrush(RulerOverlay.BackdropColor), StrokeThickness = 0.5 };
				// Left ticks run leftward from x 16 and Top ticks upward from y 16; Right ticks
				// start at x 0 and Bottom ticks at y 0.
				if(this.Dock == Dock.Left) {
					line.Y1 = i + 0.5;
					line.Y2 = i + 0.5;
					line.X1 = 16;
					line.X2 = 16 - length;
				} else if(this.Dock == Dock.Top) {
					line.X1 = i + 0.5;
					line.X2 = i + 0.5;
					line.Y1 = 16;
					line.Y2 = 16 - length;
				} else if(this.Dock == Dock.Right) {
					line.Y1 = i + 0.5;
					line.Y2 = i + 0.5;
					line.X1 = 0;
					line.X2 = length;
				} else {
					line.X1 = i + 0.5;
					line.X2 = i + 0.5;
					line.Y1 = 0;
					line.Y2 = length;
				}

				this.linePanel.Children.Add(line);
			}
		}
	}
}
