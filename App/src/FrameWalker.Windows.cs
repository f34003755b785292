/*
 * Walks a browser's window tree depth-first from the top window, yielding each window before
 * pushing its child frames.
 */
using System.Collections.Generic;
using csExWB;
using IfacesEnumsStructsClasses;

public static partial class FrameWalker
{
  private static IEnumerable<IHTMLWindow2> GetWindows( cEXWB browser )
  {
    var pending = new Stack<IHTMLWindow2>();
    pending.Push( GetTopWindow( browser ) );
    while( pending.Count > 0 ) {
      var window = pending.Pop();
      yield return window;
      for( int i = 0; i < window.frames.length; i++ ) {
        // Children pop in reverse index order, so the last frame is visited first.
        pending.Push( ( IHTMLWindow2 )window.frames.item( i ) );
      }
    }
  }
}
