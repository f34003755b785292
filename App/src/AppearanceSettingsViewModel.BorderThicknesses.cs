/*
 * Supplies the border thickness choices for appearance settings as three strings, decoded in fixed
 * order each time the sequence is enumerated.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation;

/// <summary>
/// Appearance settings view model.
/// </summary>
public sealed partial class AppearanceSettingsViewModel : SettingsViewModelBase
{
  private static IEnumerable<string> GetBorderThicknesses()
  {
    yield return ResourceStringReader.DecodeString( 1753708532 );
    yield return ResourceStringReader.DecodeString( 1753708543 );
    yield return ResourceStringReader.DecodeString( 1753708515 );
  }
}
