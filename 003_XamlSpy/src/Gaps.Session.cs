// TEMPORARY compile shells: each type here is still to be written for real, then its line removed from this file.
using System;
using System.Collections.Generic;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

class StorageEventArgs : EventArgs { }
namespace FirstFloor.XamlSpy.Services { class ClientContext { } }
namespace FirstFloor.XamlSpy.SL.RpcServices { }
namespace FirstFloor.XamlSpy.Threading { }
