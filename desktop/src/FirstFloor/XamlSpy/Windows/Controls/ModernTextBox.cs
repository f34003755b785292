using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace FirstFloor.XamlSpy.Windows.Controls
{
    /// <summary>A text box that raises EnterDown when the Enter key is pressed in it.</summary>
    public class ModernTextBox : TextBox
    {
        public event EventHandler EnterDown;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter) {
                EnterDown?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
            }
        }
    }
}
