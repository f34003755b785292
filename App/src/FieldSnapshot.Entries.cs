/*
 * Reads every public instance field declared on the snapshot as an Identifier, and orders
 * identifiers by id, using group as the tie-breaker.
 */
using System.Collections.Generic;
using System.Reflection;

internal sealed partial class FieldSnapshot
{
  private IEnumerable<Identifier> EnumerateValues()
  {
    var fields = typeof( FieldSnapshot ).GetFields( BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );
    foreach( var field in fields ) {
      // Any such field holding a value that is not an Identifier makes this cast throw.
      var value = ( Identifier )field.GetValue( this );
      yield return value;
    }
  }

  private sealed partial class ComparerCache
  {
    /// <summary>
    /// Orders entries by id, then by group.
    /// </summary>
    public int Compare( Identifier x, Identifier y )
    {
      var byId = x.Id().CompareTo( y.Id() );
      // Group decides only when ids are equal, so equal ids with groups 1 and 2 give negative.
      return byId != 0 ? byId : x.Group().CompareTo( y.Group() );
    }
  }
}
