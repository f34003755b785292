using System.Collections.Generic;
using System.Reflection;

internal sealed class FieldSnapshot
{
  /// <summary>
  /// Reads only public instance fields declared on this class; the cast throws unless every such
  /// field holds an Identifier.
  /// </summary>
  private IEnumerable<Identifier> EnumerateValues()
  {
    var fields = typeof( FieldSnapshot ).GetFields( BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );
    foreach( var field in fields ) {
      var value = ( Identifier )field.GetValue( this );
      yield return value;
    }
  }
}
