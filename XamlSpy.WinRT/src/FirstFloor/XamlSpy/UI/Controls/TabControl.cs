using System;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;

namespace FirstFloor.XamlSpy.UI.Controls {
	/// <summary>
	/// Represents Tab Control.
	/// </summary>
	public class TabControl : ControlBase {
		private EventHandler clickEvent;
		private EventHandler<DraggingEventArgs> draggingEvent;

		private Grid root;
		private Border iconBorder;

		private Storyboard hideStoryboard;
		private Storyboard showStoryboard;
		private Storyboard superShowStoryboard;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabControl"/> class.
		/// </summary>
		public TabControl() : base("TabControl") {
			this.Background = new SolidColorBrush(Color.FromArgb(255, 51, 153, 255));
			this.HorizontalAlignment = HorizontalAlignment.Left;

			// The base constructor applied the template, so the storyboards Show() starts are set.
			this.Show();
		}

		public event EventHandler Click {
			add { this.clickEvent += value; }
			remove { this.clickEvent -= value; }
		}

		public event EventHandler<DraggingEventArgs> Dragging {
			add { this.draggingEvent += value; }
			remove { this.draggingEvent -= value; }
		}

		/// <summary>
		/// The template holds a Grid "panel" with the storyboards "None" (shown), "Good" (auto-hidden)
		/// and "Hover" in its resources, and a Border "iconBorder" for the icon. The pointer handlers
		/// are wired here, once.
		/// </summary>
		protected override void OnApplyTemplate() {
			if (this.root != null) {
				throw new InvalidOperationException();
			}

			this.root = (Grid)GetTemplateChild("panel");
			this.iconBorder = (Border)GetTemplateChild("iconBorder");
			this.showStoryboard = (Storyboard)this.root.Resources["None"];
			this.hideStoryboard = (Storyboard)this.root.Resources["Good"];
			this.superShowStoryboard = (Storyboard)this.root.Resources["Hover"];

			this.PointerEntered += OnMouseEnter;
			this.PointerExited += OnMouseLeave;
			this.PointerPressed += DockControlMouseDown;
			this.PointerReleased += DockControlMouseUp;
			this.PointerMoved += DockControlMouseMove;
			this.PointerCaptureLost += DockControlLostMouseCapture;
		}

		private bool isMouseOver;
		private Point? lastMousePoint;
		private bool wasDragging;
		private bool autoHide = true;

		private void OnMouseEnter(object sender, PointerRoutedEventArgs e) {
			isMouseOver = true;

			Show();
		}

		private void OnMouseLeave(object sender, PointerRoutedEventArgs e) {
			isMouseOver = false;

			Show();
		}

		/// <summary>
		/// Capturing the pointer keeps move and up events coming to this tab after the pointer
		/// leaves it during a drag.
		/// </summary>
		private void DockControlMouseDown(object sender, PointerRoutedEventArgs e) {
			lastMousePoint = e.GetCurrentPoint(this).Position;

			CapturePointer(e.Pointer);
		}

		private void DockControlMouseUp(object sender, PointerRoutedEventArgs e) {
			// Read before wasDragging is reset: a press that produced any dragging delta raises no
			// Click on release.
			bool invokeClick = !wasDragging;

			lastMousePoint = null;
			wasDragging = false;

			ReleasePointerCapture(e.Pointer);

			if (invokeClick) {
				RaiseClick();
			}
		}

		private void DockControlMouseMove(object sender, PointerRoutedEventArgs e) {
			if (lastMousePoint != null) {
				Point mousePoint = e.GetCurrentPoint(this).Position;
				Point deltaPoint = new Point(mousePoint.X - lastMousePoint.Value.X, mousePoint.Y - lastMousePoint.Value.Y);

				// Any X or Y delta counts as dragging and suppresses the click.
				if (deltaPoint.X != 0 || deltaPoint.Y != 0) {
					RaiseDragging(deltaPoint);
				}

				Show();
			}
		}

		private void DockControlLostMouseCapture(object sender, PointerRoutedEventArgs e) {
			lastMousePoint = null;
			wasDragging = false;
		}

		private void RaiseClick() {
			if (this.clickEvent != null) {
				this.clickEvent(this, EventArgs.Empty);
			}
		}

		private void RaiseDragging(Point size) {
			wasDragging = true;

			if (this.draggingEvent != null) {
				this.draggingEvent(this, new DraggingEventArgs(size));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this DockControl is automatically hiden.
		/// </summary>
		public bool AutoHide {
			get { return this.autoHide; }
			set {
				if (this.autoHide != value) {
					this.autoHide = value;
					Show();
				}
			}
		}

		/// <summary>
		/// Show the DockControl.
		/// </summary>
		public void Show() {
			// A hovered or dragged tab always gets the fully shown state, overriding AutoHide;
			// otherwise AutoHide picks hide versus normal show.
			if (isMouseOver || wasDragging) {
				this.superShowStoryboard.Begin();
			} else if (this.AutoHide) {
				this.hideStoryboard.Begin();
			} else {
				this.showStoryboard.Begin();
			}
		}

		/// <summary>
		/// Sets the icon of the dock control.
		/// </summary>
		/// <param name="iconData">Icon data.</param>
		public void SetIcon(string iconData) {
			// A null icon is treated as empty path data so the format string still yields valid
			// markup.
			if (iconData == null) {
				iconData = string.Empty;
			}

			var path = (Path)XamlLoader.LoadXaml(@"
				<Path Stroke=""#ffffffff"" Canvas.Top=""1"" Canvas.Left=""1"" Stretch=""Uniform"" 
				StrokeThickness=""1"" Height=""16"" Width=""16"" HorizontalAlignment=""Left"" VerticalAlignment=""Top"" StrokeLineJoin=""Round"" 
				Data=""{0}"" />", new object[] { iconData });

			this.iconBorder.Child = path;
		}
	}
}
