/*
 * Shows a tab that can be clicked or dragged, and plays one of three template storyboards for its
 * state. A left press records the start point and captures the mouse. Moving away from that point
 * raises Dragging and marks the gesture as a drag. On release, Click is raised only if no drag
 * happened. Show picks the storyboard: "Hover" while hovering or dragging, otherwise "Good" when
 * AutoHide is on, or "None" when it is off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace FirstFloor.XamlSpy.UI.Controls
{
    public class TabControl : ControlBase
    {
        
        private Grid panel;
        private Border iconBorder;

        private Storyboard none;
        private Storyboard good;
        private Storyboard hover;
        
        private bool hovering;
        /// <summary>
        /// Set only between a left press and its release or capture loss; a non-null value means
        /// the button is down.
        /// </summary>
        private Point? dragStartPoint;
        /// <summary>
        /// Set by the first move away from the start point, and it turns the release into the end
        /// of a drag instead of a click.
        /// </summary>
        private bool isDragging;
        private bool autoHide = true;
        
        public TabControl()
            : base("TabControl")
        {
            // The base constructor applied the template, so the storyboards Show starts are set.
            this.Background = new SolidColorBrush(Color.FromArgb((byte)255, (byte)51, (byte)153, (byte)255));
            
            // align tab panel to left by default
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            
            // show tab
            this.Show();
        }

        public event EventHandler Click;

        public event EventHandler<DraggingEventArgs> Dragging;
        
        /// <summary>
        /// Reads the panel, icon border and storyboards by name, and wires the mouse handlers. The
        /// guard keeps this from running twice, which would attach each handler a second time.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if ((this.panel != null))
            {
                throw new InvalidOperationException("ControlTemplate has already been applied.");
            }
            this.panel = ((Grid)(this.GetTemplateChild("panel")));
            this.iconBorder = ((Border)(this.GetTemplateChild("iconBorder")));
            
            // Storyboards come from the panel's resources, keyed "None", "Good" and "Hover"; Show
            // relies on all three.
            this.none = ((Storyboard)(this.panel.Resources["None"]));
            
            this.good = ((Storyboard)(this.panel.Resources["Good"]));
            this.hover = ((Storyboard)(this.panel.Resources["Hover"]));
            
            this.SetIcon("F15L382.845,41.788L224,200.64L65.158,41.801L41.814,65.145L200.657,224L41.826,382.84L65.17,406.184L224,247.349L382.83,406.184L406.186,382.84L247.343,224L406.173,65.146z");
            
            // change default text position
            ((TextBlock)(this.GetTemplateChild("Text"))).Margin = new Thickness(0, -4, 0, 0);
            
            // set default icon border size
            this.iconBorder.Width = 20;
            this.iconBorder.Height = 20;
            
            this.MouseEnter += this.TabControl_MouseEnter;
            this.MouseLeave += this.TabControl_MouseLeave;
            this.MouseLeftButtonDown += this.TabControl_MouseLeftButtonDown;
            this.MouseLeftButtonUp += this.TabControl_MouseLeftButtonUp;
            this.MouseMove += this.TabControl_MouseMove;
            this.LostMouseCapture += this.TabControl_LostMouseCapture;
        }
        
        private void TabControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.hovering = true;
            this.Show();
        }
        private void TabControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.hovering = false;
            this.Show();
        }
        // start dragging on mouse down
        private void TabControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Captures the mouse so moves and the release still arrive when the pointer leaves the
            // tab during a drag.
            this.dragStartPoint = new Point?(e.GetPosition(this));
            this.CaptureMouse();
        }
        private void TabControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Read before the state is reset, so a press and release with no movement counts as a
            // click.
            bool wasClicked = (!this.isDragging);
            this.dragStartPoint = null;
            this.isDragging = false;
            // Releasing capture also raises LostMouseCapture, which clears the same state again.
            this.ReleaseMouseCapture();
            if (wasClicked)
            {
                this.OnClick();
            }
        }
        private void TabControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.dragStartPoint.HasValue)
            {
                Point mousePos = e.GetPosition(this);
                // The delta is measured from the press point in the tab's own coordinates, not
                // from the previous move.
                Point deltaPos = new Point(mousePos.X - this.dragStartPoint.Value.X,
                                           mousePos.Y - this.dragStartPoint.Value.Y);
                // Movement in any direction counts as a drag, so the release ends it instead of
                // raising Click.
                if ((deltaPos.X != 0) || (deltaPos.Y != 0))
                {
                    this.OnDragging(deltaPos);  // drag the tab
                }
                // Runs on every move while pressed, so the Hover storyboard starts as soon as a
                // drag begins.
                this.Show();
            }
        }
        /// <summary>
        /// If capture is lost before the release, the gesture is dropped, and neither Click nor
        /// further Dragging events follow.
        /// </summary>
        private void TabControl_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.dragStartPoint = null;
            this.isDragging = false;
        }
        
        private void OnClick()
        {
            if ((this.Click != null))
            {
                this.Click(this, EventArgs.Empty);
            }
        }
        
        private void OnDragging(Point delta)
        {
            // Set before raising the event, so the state is already a drag if a handler calls
            // Show.
            this.isDragging = true;
            if ((this.Dragging != null))
            {
                this.Dragging(this, new DraggingEventArgs(delta));
            }
        }

        public bool AutoHide
        {
            get
            {
                return this.autoHide;
            }
            set
            {
                if ((this.autoHide != value))
                {
                    this.autoHide = value;
                    // Restarts the storyboard only when the value actually changes.
                    this.Show();
                }
            }
        }
        
        public void Show()
        {
            // Hovering or dragging takes priority over AutoHide. For example, with AutoHide on and
            // the pointer outside, "Good" plays; when the pointer enters, "Hover" plays.
            if(this.hovering ||this.isDragging)
            {
                this.hover.Begin();
            }
            else if (this.autoHide)
            {
                this.good.Begin();
            }
            else
            {
                this.none.Begin();
            }
        }
        public void SetIcon(string iconData)
        {
            // A null argument falls back to the same path data OnApplyTemplate uses as the default
            // icon.
            if ((iconData == null))
            {
                iconData = "F15L382.845,41.788L224,200.64L65.158,41.801L41.814,65.145L200.657,224L41.826,382.84L65.17,406.184L224,247.349L382.83,406.184L406.186,382.84L247.343,224L406.173,65.146z";
            }
            // Builds a Path element from the XAML text and the path data through
            // LayoutHelper.CreateFromXaml, and replaces the icon border's content with it.
            Path path = ((Path)LayoutHelper.CreateFromXaml("<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Data=\"{0}\" />", iconData));
            this.iconBorder.Child = path;
        }
    }
}
