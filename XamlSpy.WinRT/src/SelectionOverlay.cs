/*
 * Draws a selection outline, and optionally a label with a connecting line, over one element
 * inside this scope's overlay canvas, and lets the user pick that element with the pointer.
 * Activate enters selection mode and makes the canvas take pointer input. Each pointer move then
 * hands the element under the pointer to UIService, and a press does the same and leaves the mode.
 * SetSelected keeps the element weakly, clears the selection of every other scope's adorner and
 * rebuilds the canvas through UpdateLayout. UpdateLayout builds the polygon from
 * ComputeSelectionPoints. The root watched through ReplaceLayoutWatch triggers a redraw only when
 * the computed corners differ from the drawn polygon's.
 */
using System;
using System.Globalization;
using System.Linq;

internal sealed class SelectionOverlay : HostedElementBase
{
	/// <summary>
	/// Held weakly so the overlay never keeps a removed element alive; GetSelected returns null once
	/// it has been collected.
	/// </summary>
	private WeakReference selectedElement;

	/// <summary>
	/// The last polygon drawn; OnLayoutUpdated compares its points with freshly computed ones to
	/// decide whether to redraw.
	/// </summary>
	private Windows.UI.Xaml.Shapes.Polygon rectangle;

	private Windows.UI.Xaml.Controls.Canvas canvas;

	/// <summary>
	/// True from Activate until the next pointer press; both pointer handlers do nothing while it
	/// is false.
	/// </summary>
	private bool isSelecting;

	private FirstFloor.XamlSpy.Services.UIService uiService;

	private BindingAttacher bindingAttacher;

	public SelectionOverlay(PopupScope scope) : base(scope)
	{
		bindingAttacher = new BindingAttacher();

		canvas = new Windows.UI.Xaml.Controls.Canvas();
		// Starts pass-through so pointer input reaches the app until SetSelectionMode(true) turns
		// hit testing on.
		canvas.IsHitTestVisible = false;
		// A transparent brush, unlike no background, lets the whole canvas area receive pointer
		// events once hit testing is on.
		canvas.Background = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.Transparent);

		canvas.PointerPressed += OverlayOnPointerPressed;
		canvas.PointerMoved += OverlayOnPointerMoved;
		((Windows.UI.Xaml.Controls.Panel)GetContent()).Children.Add(canvas);

		base.SetIsActive(true);
	}

	/// <summary>
	/// Resolved on first use and then cached for the overlay's lifetime.
	/// </summary>
	private FirstFloor.XamlSpy.Services.UIService UIService
	{
		get
		{
			if (uiService == null)
			{
				uiService = ServiceContainer.GetInstance().GetClientContext().GetServices().GetService<FirstFloor.XamlSpy.Services.UIService>();
			}

			return uiService;
		}
	}

	private void OverlayOnPointerPressed(object sender, Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
	{
		// The position is taken relative to the window (null), the host coordinates that
		// ElementFromPoint passes to FindElementsInHostCoordinates.
		var p = e.GetCurrentPoint(null).Position;

		this.OnPointerPressed(p);
	}

	private void OverlayOnPointerMoved(object sender, Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
	{
		var p = e.GetCurrentPoint(null).Position;

		this.OnPointerMoved(p);
	}

	private void OnPointerPressed(Windows.Foundation.Point p)
	{
		// A press picks the element under the pointer and ends selection mode, so one press
		// selects exactly once.
		if (isSelecting)
		{
			this.HighlightUI(p);
			this.SetSelectionMode(false);
		}
	}

	private void OnPointerMoved(Windows.Foundation.Point p)
	{
		if (isSelecting)
		{
			this.HighlightUI(p);
		}
	}

	/// <summary>
	/// Each root or popup becomes the element to hit-test: the popup's child for a popup, otherwise
	/// the element itself. The list is reversed, so the last item from GetRootAndPopups is tested
	/// first.
	/// </summary>
	private System.Collections.Generic.IEnumerable<Windows.UI.Xaml.UIElement> CreatePopupOrder()
	{
		return base.GetScope().GetRootAndPopups(true)
			.Select(ui => new Pair<Windows.UI.Xaml.UIElement, Windows.UI.Xaml.Controls.Primitives.Popup>(ui, ui as Windows.UI.Xaml.Controls.Primitives.Popup))
			.Select(ui => ui.Item2() != null ? ui.Item2().Child : ui.Item1()).Reverse();
	}

	private Windows.UI.Xaml.FrameworkElement ElementFromPoint(Windows.Foundation.Point p)
	{
		// The first tree with any element at the point wins, and its first hit is returned; null
		// means nothing was hit in any tree.
		foreach (var popup in CreatePopupOrder())
		{
			var elements = Windows.UI.Xaml.Media.VisualTreeHelper.FindElementsInHostCoordinates(p, popup).ToArray();
			if (elements != null && elements.Length > 0)
			{
				return (Windows.UI.Xaml.FrameworkElement)elements[0];
			}
		}

		return null;
	}

	/// <summary>
	/// Turning the mode on pins the notification tab with no auto-hide, gives it another icon and
	/// lets the canvas capture the pointer. Turning it off makes the canvas pass-through again, and
	/// ResetStyle restores the tab's brush, icon and auto-hide.
	/// </summary>
	private void SetSelectionMode(bool active)
	{
		isSelecting = active;
		if (!active)
		{
			canvas.IsHitTestVisible = false;
			canvas.Background = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.Transparent);
			base.GetScope().GetNotificationTab().ResetStyle();
			return;
		}

		base.GetScope().GetNotificationTab().SetAutoHide(false);
		base.GetScope().GetNotificationTab().SetIcon(StringTable.Get(1248512965));
		canvas.IsHitTestVisible = true;
	}

	private void HighlightUI(Windows.Foundation.Point p)
	{
		// A point over no element changes nothing, so the previous selection stays.
		var e = ElementFromPoint(p);
		if (e != null)
		{
			this.UIService.SetCurrentSelection(base.GetScope(), e, true);
		}
	}

	/// <summary>
	/// The old root is unsubscribed before the new one is subscribed, so only the current root
	/// drives OnLayoutUpdated; either argument may be null.
	/// </summary>
	internal void ReplaceLayoutWatch(Windows.UI.Xaml.FrameworkElement oldRoot, Windows.UI.Xaml.FrameworkElement newRoot)
	{
		if (oldRoot != null)
		{
			oldRoot.LayoutUpdated -= OnLayoutUpdated;
		}

		if (newRoot != null)
		{
			newRoot.LayoutUpdated += OnLayoutUpdated;
		}
	}

	/// <summary>
	/// Selects under the point only while Ctrl+Shift is held; target is not used.
	/// </summary>
	internal void TrySelectAt(Windows.Foundation.Point p, Windows.UI.Xaml.FrameworkElement target)
	{
		if (KeyboardHelper.IsCtrlShiftPressed())
		{
			HighlightUI(p);
		}
	}

	protected override void RefreshOverlay()
	{
		Refresh();
	}

	private void OnLayoutUpdated(object sender, object e)
	{
		// LayoutUpdated can fire often; inactive overlays skip it, and the point comparison below
		// rebuilds the canvas only when the outline would move.
		if (!IsActive())
		{
			return;
		}

		var selected = this.GetSelected();

		if (selected != null && TreeEnumerables.IsPopupOpen(selected) && this.rectangle != null)
		{
			Windows.Foundation.Rect r;
			var p = this.ComputeSelectionPoints(selected, out r);

			if (!this.HasSamePoints(p, this.rectangle.Points))
			{
				Refresh();
			}
		}
	}

	/// <summary>
	/// Null when nothing was set, the selection was cleared, or the element has been collected.
	/// </summary>
	public Windows.UI.Xaml.FrameworkElement GetSelected()
	{
		return this.selectedElement != null && this.selectedElement.IsAlive ? (Windows.UI.Xaml.FrameworkElement)this.selectedElement.Target : null;
	}

	public void SetSelected(Windows.UI.Xaml.FrameworkElement element)
	{
		// Re-selecting the same element does nothing; SetSelected(null) with nothing selected also
		// returns here.
		if (this.GetSelected() == element)
		{
			return;
		}

		if (element != null)
		{
			this.selectedElement = new WeakReference(element);
			// Runs only for a non-null element. Clearing the other adorners with null takes the
			// else branch there, so the loop never recurses.
			foreach (var scope in PopupScope.GetScopes())
			{
				if (scope != base.GetScope())
				{
					scope.GetAdorner().SetSelected(null);
				}
			}
		}
		else
		{
			this.selectedElement = null;
		}

		// For null this only clears the canvas.
		UpdateLayout(element);
	}

	public void Refresh()
	{
		var selected = GetSelected();

		if (selected != null)
		{
			UpdateLayout(selected);
		}
	}

	public void Activate()
	{
		SetSelectionMode(true);
	}

	/// <summary>
	/// Keeps the colour's RGB and replaces its alpha; CreatePolygon passes 68, about 27% opacity
	/// (68/255).
	/// </summary>
	public static Windows.UI.Xaml.Media.SolidColorBrush CreateFillBrush(Windows.UI.Color color, byte alpha)
	{
		return new Windows.UI.Xaml.Media.SolidColorBrush(ColorFactory.CreateColor(alpha, color.R, color.G, color.B));
	}

	private void UpdateLayout(Windows.UI.Xaml.FrameworkElement element)
	{
		// The canvas is emptied on every call, so an inactive overlay or a null element leaves it
		// blank. Children are added line, label, then polygon, so later ones draw on top.
		canvas.Children.Clear();

		if (IsActive() && element != null)
		{
			FirstFloor.XamlSpy.SelectionSettings settings = this.UIService.GetSelectionSettings();

			Windows.Foundation.Rect r;
			rectangle = CreatePolygon(element, settings, out r);

			if (settings.ShowTooltip)
			{
				var source = FirstFloor.XamlSpy.XamlMetadata.GetSourceInfo(element);
				// The label starts as the type name; the name and the parsed source file and line
				// are added through format strings when available.
				var text = element.GetType().Name;
				var name = TreeEnumerables.GetName(element);
				if (!string.IsNullOrEmpty(name))
				{
					text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248526081), text, name);
				}

				SourceLocation location;
				if (SourceLocation.TryParse(source, out location))
				{
					text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248526097), text, location.GetFileName(), location.GetLineNumber());
				}

				var textBlock = new Windows.UI.Xaml.Controls.TextBlock
				{
					Foreground = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.White),
					FontFamily = new Windows.UI.Xaml.Media.FontFamily(StringTable.Get(1248514970)),
					FontSize = 11,
					Margin = new Windows.UI.Xaml.Thickness(3),
					Text = text
				};
				// Measured with unbounded size so the label never wraps, then arranged at that size
				// so its actual size is set; the +6 below adds the 3-pixel margin on both sides.
				textBlock.Measure(new Windows.Foundation.Size(double.MaxValue, double.MaxValue));
				textBlock.Arrange(new Windows.Foundation.Rect(new Windows.Foundation.Point(), textBlock.DesiredSize));

				var width = textBlock.ActualWidth + 6;
				var height = textBlock.ActualHeight + 6;
				// The label sits 25 below the bounds, starting at their horizontal centre, and the
				// line runs from the bottom centre to the label's centre. For bounds
				// (100,50,80,40) and a 60×14 text, width=66 and height=20, so x=140 and y=115. The
				// line runs from (140,90) to (173,125).
				var x = r.Left + r.Width / 2;
				var y = r.Bottom + 25;
				var lineX = r.Left + r.Width / 2;
				var lineY = r.Bottom;

				// If the label would pass the bottom edge, it moves 25 above the bounds, clamped
				// at 0, and the line starts from the top edge instead.
				if (y + height > GetSize().Height)
				{
					lineY = r.Top;
					y = Math.Max(0, r.Top - 25 - height);
				}

				// If the label passes the right edge, it moves to the left of the bounds, clamped
				// at 0. The line then starts at the left edge when the label's centre is left of
				// it.
				if (x + width > GetSize().Width)
				{
					x = Math.Max(0, r.Left - width);
					if (x + width / 2 < r.Left)
					{
						lineX = r.Left;
					}
				}

				// Because the right-overflow branch clamps to 0, x is negative only when the
				// bounds' centre lies left of the window; the label then starts at the bounds'
				// right edge.
				if (x < 0)
				{
					lineX = r.Right;
					x = r.Right;
				}

				var brush = settings.GetSelectionBrush();

				var border = new Windows.UI.Xaml.Controls.Border
				{
					Background = brush,
					IsHitTestVisible = false,
					RenderTransform = new Windows.UI.Xaml.Media.TranslateTransform { X = x, Y = y },
					Child = textBlock
				};

				var line = new Windows.UI.Xaml.Shapes.Line
				{
					Stroke = brush,
					StrokeThickness = 1,
					X1 = lineX,
					Y1 = lineY,
					X2 = x + width / 2,
					Y2 = y + height / 2
				};

				canvas.Children.Add(line);
				canvas.Children.Add(border);
			}

			canvas.Children.Add(rectangle);
		}
	}

	void OverlayOnSizeChanged(object sender, Windows.UI.Xaml.SizeChangedEventArgs e)
	{
		Refresh();
	}

	/// <summary>
	/// Points must match exactly, in the same order and count.
	/// </summary>
	bool HasSamePoints(Windows.UI.Xaml.Media.PointCollection a, Windows.UI.Xaml.Media.PointCollection b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}

		for (var i = 0; i < a.Count; i++)
		{
			if (a[i] != b[i])
			{
				return false;
			}
		}

		return true;
	}

	internal Windows.UI.Xaml.Media.PointCollection ComputeSelectionPoints(Windows.UI.Xaml.FrameworkElement e, out Windows.Foundation.Rect r)
	{
		var p = new Windows.UI.Xaml.Media.PointCollection();

		// A popup is outlined by its child, because the popup itself has no visual extent.
		var popup = e as Windows.UI.Xaml.Controls.Primitives.Popup;
		if (popup != null && popup.Child != null)
		{
			e = (Windows.UI.Xaml.FrameworkElement)popup.Child;
		}

		// A closed popup or a missing root yields no points and an empty rectangle, so nothing
		// visible is drawn.
		if (!TreeEnumerables.IsPopupOpen(e) || base.GetScope().GetRootElement() == null)
		{
			r = new Windows.Foundation.Rect();

			return p;
		}

		var minX = double.MaxValue;
		var maxX = double.MinValue;
		var minY = double.MaxValue;
		var maxY = double.MinValue;

		try
		{
			var root = base.GetScope().GetRootElement();
			var transform = e.TransformToVisual(root);
			foreach (Windows.Foundation.Point corner in GetElementPoints(e))
			{
				var point = transform.TransformPoint(corner);
				// In right-to-left layout X is mirrored against the root's width: with a root 800
				// wide, X=100 becomes 700.
				if (root.FlowDirection == Windows.UI.Xaml.FlowDirection.RightToLeft)
				{
					point = new Windows.Foundation.Point(root.ActualWidth - point.X, point.Y);
				}

				minX = Math.Min(point.X, minX);
				maxX = Math.Max(point.X, maxX);
				minY = Math.Min(point.Y, minY);
				maxY = Math.Max(point.Y, maxY);

				p.Add(point);
			}

			// The casts truncate: minX 10.7 becomes 10, and a width of 20.6 becomes 20.
			r = new Windows.Foundation.Rect((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
		}
		catch (Exception)
		{
			// If the transform throws, the rectangle is empty, but any points already added are
			// still returned.
			r = new Windows.Foundation.Rect();
		}

		return p;
	}

	/// <summary>
	/// Polygons and polylines return their own Points collection itself. A Line yields the four
	/// corners of its endpoints' box, in the order (X1,Y1), (X2,Y1), (X2,Y2), (X1,Y2). Any other
	/// element yields its render-size rectangle, using the actual size when a render dimension is
	/// 0.
	/// </summary>
	private static Windows.UI.Xaml.Media.PointCollection GetElementPoints(Windows.UI.Xaml.FrameworkElement e)
	{
		var polygon = e as Windows.UI.Xaml.Shapes.Polygon;
		if (polygon != null)
		{
			return polygon.Points;
		}

		var polyline = e as Windows.UI.Xaml.Shapes.Polyline;
		if (polyline != null)
		{
			return polyline.Points;
		}

		var points = new Windows.UI.Xaml.Media.PointCollection();
		var line = e as Windows.UI.Xaml.Shapes.Line;
		if (line != null)
		{
			points.Add(new Windows.Foundation.Point(line.X1, line.Y1));
			points.Add(new Windows.Foundation.Point(line.X2, line.Y1));
			points.Add(new Windows.Foundation.Point(line.X2, line.Y2));
			points.Add(new Windows.Foundation.Point(line.X1, line.Y2));
		}
		else
		{
			var origin = new Windows.Foundation.Point();
			var size = e.RenderSize;
			if (size.Width == 0 && !double.IsInfinity(e.ActualWidth))
			{
				size.Width = e.ActualWidth;
			}

			if (size.Height == 0 && !double.IsInfinity(e.ActualHeight))
			{
				size.Height = e.ActualHeight;
			}

			var glyphs = e as Windows.UI.Xaml.Documents.Glyphs;
			if (glyphs != null)
			{
				// A Glyphs origin sits on the baseline, so the box is shifted up by the element's
				// height.
				origin = new Windows.Foundation.Point(glyphs.OriginX, glyphs.OriginY - glyphs.ActualHeight);
			}

			points.Add(origin);
			points.Add(new Windows.Foundation.Point(origin.X + size.Width, origin.Y));
			points.Add(new Windows.Foundation.Point(origin.X + size.Width, origin.Y + size.Height));
			points.Add(new Windows.Foundation.Point(origin.X, origin.Y + size.Height));
		}

		return points;
	}

	private Windows.UI.Xaml.Shapes.Polygon CreatePolygon(Windows.UI.Xaml.FrameworkElement element, FirstFloor.XamlSpy.SelectionSettings settings, out Windows.Foundation.Rect bounds)
	{
		var transformGroup = new Windows.UI.Xaml.Media.TransformGroup();

		var brush = settings.GetSelectionBrush();

		var p = new Windows.UI.Xaml.Shapes.Polygon();
		p.Points = this.ComputeSelectionPoints(element, out bounds);
		p.Stroke = brush;
		p.StrokeLineJoin = Windows.UI.Xaml.Media.PenLineJoin.Round;
		p.IsHitTestVisible = false;
		p.RenderTransform = transformGroup;

		// None draws no stroke; Thick is 3 wide with dashes 2,1; Thin is 1 wide with dashes 4,3.
		// Any other value keeps the Polygon defaults.
		if (settings.BorderThickness == FirstFloor.XamlSpy.SelectionBorderThickness.None)
		{
			p.StrokeThickness = 0;
		}
		else if (settings.BorderThickness == FirstFloor.XamlSpy.SelectionBorderThickness.Thick)
		{
			p.StrokeThickness = 3;
			p.StrokeDashArray.Add(2);
			p.StrokeDashArray.Add(1);
		}
		else if (settings.BorderThickness == FirstFloor.XamlSpy.SelectionBorderThickness.Thin)
		{
			p.StrokeThickness = 1;
			p.StrokeDashArray.Add(4);
			p.StrokeDashArray.Add(3);
		}

		if (settings.Fill)
		{
			p.Fill = CreateFillBrush(brush.Color, 68);
		}

		// The dash offset runs from the pattern's length (3 for Thick, 7 for Thin) to 0 every 0.3
		// s, repeating forever, and starts through the polygon's event trigger. Without
		// EnableDependentAnimation a dependent animation does not run.
		if (settings.Animate && settings.BorderThickness != FirstFloor.XamlSpy.SelectionBorderThickness.None)
		{
			var animation = new Windows.UI.Xaml.Media.Animation.DoubleAnimation();
			Windows.UI.Xaml.Media.Animation.Storyboard.SetTarget(animation, p);
			Windows.UI.Xaml.Media.Animation.Storyboard.SetTargetProperty(animation, StringTable.Get(1248525506));
			animation.EnableDependentAnimation = true;
			animation.From = p.StrokeDashArray.Sum();
			animation.To = 0;
			animation.Duration = new Windows.UI.Xaml.Duration(TimeSpan.FromSeconds(0.3));
			animation.AutoReverse = false;
			animation.RepeatBehavior = Windows.UI.Xaml.Media.Animation.RepeatBehavior.Forever;

			var storyboard = new Windows.UI.Xaml.Media.Animation.Storyboard();
			storyboard.Children.Add(animation);

			var beginStoryboard = new Windows.UI.Xaml.Media.Animation.BeginStoryboard();
			beginStoryboard.Storyboard = storyboard;

			var trigger = new Windows.UI.Xaml.EventTrigger();
			trigger.Actions.Add(beginStoryboard);

			p.Triggers.Add(trigger);
		}

		return p;
	}
}
