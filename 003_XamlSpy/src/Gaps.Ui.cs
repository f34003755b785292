// TEMPORARY compile shells: each type here is still to be written for real, then its line removed from this file.
using System;
using System.Collections.Generic;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

class BindingAttacher { }
enum LengthUnit { Value, Percentage }
abstract class HostedElementBase { protected HostedElementBase(PopupScope scope) { } protected virtual void RefreshOverlay() { } protected virtual void RefreshTabLayout() { } protected virtual void RefreshIfShown() { } protected virtual void OnRefreshed() { } protected virtual void OnAttached() { } protected virtual void OnHostLayout() { } protected virtual void OnHostLoaded() { } }
sealed partial class PopupScope { public void Dispose() { } }
