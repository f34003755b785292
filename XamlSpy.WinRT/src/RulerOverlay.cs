/*
 * Draws pixel rulers along the left and top edges of a popup scope, with markers that show the
 * pointer position and the edges and size of an element. The layout is rebuilt from scratch each
 * time the overlay is attached or refreshed. Rebuild empties the content panel and, only while the
 * overlay is active, adds a fresh grid from CreateLayout. CreateLayout also creates every marker
 * field, so UpdateMarkers, which writes positions and labels into those markers, relies on an
 * earlier active rebuild. UpdateMarkers returns early when the overlay is inactive.
 */
using System.Globalization;
using FirstFloor.XamlSpy.UI;
using FirstFloor.XamlSpy.UI.Controls;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using Windows.UI.ViewManagement;
using Windows.UI.Core;

internal sealed class RulerOverlay:HostedElementBase{
	public static readonly Color BackdropColor=Color.FromArgb(255,42,42,42);
	/// <summary>
	/// Fill of the strip drawn behind each ruler.
	/// </summary>
	public static readonly Color HighlightColor=Color.FromArgb(0xFF, 0xF7, 0xFF,0xA8);
	/// <summary>
	/// All replaced by each CreateLayout call. The top ruler holds the horizontal markers (left,
	/// right, width, pointer X), and the left ruler holds the vertical ones (top, bottom, height,
	/// pointer Y).
	/// </summary>
	RulerMarker pointerXMarker,pointerYMarker,leftMarker,rightMarker,topMarker,bottomMarker,secondaryTopMarker,secondaryBottomMarker,widthMarker,heightMarker;

	internal RulerOverlay(PopupScope scope):base(scope){}
	protected override void OnRefreshed(){this.Rebuild();}

	internal void UpdateMarkers(Point position,FrameworkElement element){
		// When inactive, the panel holds no layout, so the markers are not touched.
		if(!this.IsActive())return;
		this.pointerXMarker.Position=position.X;
		// Pointer labels use a format string from the table, while the edge labels below use
		// default double formatting. Both use the invariant culture, so the decimal separator does
		// not follow the user's locale.
		this.pointerXMarker.Text=position.X.ToString(StringTable.Get(1248513823),CultureInfo.InvariantCulture);
		this.pointerYMarker.Position=position.Y;
		this.pointerYMarker.Text=position.Y.ToString(StringTable.Get(1248513823),CultureInfo.InvariantCulture);
		// With a null element, the edge and size markers keep whatever values they last had.
		if(element!=null){
			Rect bounds;base.GetScope().GetAdorner().ComputeSelectionPoints(element,out bounds);
			this.leftMarker.Position=bounds.Left;
			this.leftMarker.Text=bounds.Left.ToString(CultureInfo.InvariantCulture);
			this.topMarker.Position=bounds.Top;
			this.topMarker.Text=bounds.Top.ToString(CultureInfo.InvariantCulture);
			this.secondaryTopMarker.Position=bounds.Top;
			this.secondaryTopMarker.Text=bounds.Top.ToString(CultureInfo.InvariantCulture);
			this.rightMarker.Position=bounds.Right;
			this.rightMarker.Text=bounds.Right.ToString(CultureInfo.InvariantCulture);
			this.bottomMarker.Position=bounds.Bottom;
			this.bottomMarker.Text=bounds.Bottom.ToString(CultureInfo.InvariantCulture);
			this.secondaryBottomMarker.Position=bounds.Bottom;
			this.secondaryBottomMarker.Text=bounds.Bottom.ToString(CultureInfo.InvariantCulture);
			// The size label sits midway between the two edges. For example, left 10 and right 110
			// place it at 60, and 100 is passed to the format string.
			this.widthMarker.Position=(bounds.Left+bounds.Right)/2;
			this.widthMarker.Text=string.Format(StringTable.Get(1248526141), bounds.Right-bounds.Left);
			this.heightMarker.Position=(bounds.Top+bounds.Bottom)/2;
			this.heightMarker.Text=string.Format(StringTable.Get(1248526141), bounds.Bottom-bounds.Top);
		}
	}

	protected override void OnAttached() { this.Rebuild(); }

	void Rebuild(){
		((Panel)this.GetContent()).Children.Clear();
		if(this.IsActive())
			((Panel)this.GetContent()).Children.Add(this.CreateLayout());
	}

	Grid CreateLayout(){
		Grid root=new Grid();
		// Hit testing is off so pointer input reaches the app beneath the overlay. BitmapCache
		// lets the mostly static rulers be composed from a cached bitmap.
		root.IsHitTestVisible=false;
		root.CacheMode=new BitmapCache();
		// The backgrounds go in a grid added before the ruler grid, so both highlight strips
		// render beneath the rulers.
		Grid backgroundPanel=new Grid();
		Grid rulerPanel=new Grid();
		root.Children.Add(backgroundPanel);
		root.Children.Add(rulerPanel);
		RulerControl leftRuler=this.CreateRuler(Dock.Left,backgroundPanel,rulerPanel);
		RulerControl topRuler=this.CreateRuler(Dock.Top,backgroundPanel,rulerPanel);
		Color accentColor=Color.FromArgb(255,89,139,235);
		this.pointerXMarker=new RulerMarker(null,true,true){
			Background=Colors.Red,
			Foreground=Colors.White
		};
		this.pointerYMarker=new RulerMarker(null,true,true){
			Background=Colors.Red,
			Foreground=Colors.White
		};
		this.leftMarker=new RulerMarker(null,true,true){
			Background=accentColor,
			Foreground=Colors.White,
			TextAlignment=HorizontalAlignment.Left
		};
		this.rightMarker=new RulerMarker(this.leftMarker,true,true){
			Background=accentColor,
			Foreground=Colors.White,
			TextAlignment=HorizontalAlignment.Right,
		};
		this.topMarker=new RulerMarker(null,true,true){
			Background=accentColor,
			Foreground=Colors.White,
			TextAlignment=HorizontalAlignment.Right
		};
		this.bottomMarker=new RulerMarker(this.topMarker,true,true){
			Background=accentColor,
			Foreground=Colors.White,
			TextAlignment=HorizontalAlignment.Left,
		};
		this.secondaryTopMarker=new RulerMarker(null,true,true){
			Background=accentColor,
			Foreground=Colors.White,
			TextAlignment=HorizontalAlignment.Left,
		};
		this.secondaryBottomMarker=new RulerMarker(this.secondaryTopMarker,true,true){
			Background=accentColor,
			Foreground=Colors.White,
			TextAlignment=HorizontalAlignment.Right,
		};
		// The size markers pass false for both flags and collapse their line, so only a label
		// shows.
		this.widthMarker=new RulerMarker(null,false,false){
			Background=accentColor,
			Foreground=Colors.White,
			LineVisibility=Visibility.Collapsed
		};
		this.heightMarker=new RulerMarker(null,false,false){
			Background=accentColor,
			Foreground=Colors.White,
			LineVisibility=Visibility.Collapsed
		};
		leftRuler.Markers.Add(this.topMarker);
		leftRuler.Markers.Add(this.bottomMarker);
		leftRuler.Markers.Add(this.heightMarker);
		leftRuler.Markers.Add(this.pointerYMarker);
		topRuler.Markers.Add(this.leftMarker);
		topRuler.Markers.Add(this.rightMarker);
		topRuler.Markers.Add(this.widthMarker);
		topRuler.Markers.Add(this.pointerXMarker);
		return root;
	}

	RulerControl CreateRuler(Dock dock,Panel backgroundPanel,Panel rulerPanel){
		// The ruler starts at the full scope size. The branch below then fixes the docked
		// dimension at 16 and stretches the other.
		Size size=base.GetScope().GetSize();
		RulerControl ruler=new RulerControl();
		ruler.FontFamily=new FontFamily(StringTable.Get(1248514970));
		ruler.FontSize=9;
		ruler.Dock=dock;
		ruler.Width=size.Width;
		ruler.Height=size.Height;
		ruler.MaxWidth=size.Width;
		ruler.MaxHeight=size.Height;
		Rectangle background=new Rectangle(){
			Fill=new SolidColorBrush(RulerOverlay.HighlightColor)
		};
		// Chained assignments give the ruler and its background the same alignment and the same
		// 16-unit thickness. Any dock other than Left, Top or Right falls through to Bottom.
		if(dock==Dock.Left){
			ruler.HorizontalAlignment=background.HorizontalAlignment=HorizontalAlignment.Left;
			ruler.VerticalAlignment=background.VerticalAlignment=VerticalAlignment.Stretch;
			ruler.Width=background.Width=16;
		}else if(dock==Dock.Top){
			ruler.HorizontalAlignment=background.HorizontalAlignment=HorizontalAlignment.Stretch;
			ruler.VerticalAlignment=background.VerticalAlignment=VerticalAlignment.Top;
			ruler.Height=background.Height=16;
		}else if(dock==Dock.Right){
			ruler.HorizontalAlignment=background.HorizontalAlignment=HorizontalAlignment.Right;
			ruler.VerticalAlignment=background.VerticalAlignment=VerticalAlignment.Stretch;
			ruler.Width=background.Width=16;
		}else{
			ruler.HorizontalAlignment=background.HorizontalAlignment=HorizontalAlignment.Stretch;
			ruler.VerticalAlignment=background.VerticalAlignment=VerticalAlignment.Bottom;
			ruler.Height=background.Height=16;
		}
		backgroundPanel.Children.Add(background);
		rulerPanel.Children.Add(ruler);
		return ruler;
	}
}
