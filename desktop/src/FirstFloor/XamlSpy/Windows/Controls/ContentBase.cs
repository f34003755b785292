using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace FirstFloor.XamlSpy.Windows.Controls
{
    /// <summary>
    /// Base of the pages that the content loader shows: composed parts that take their view
    /// model once their imports are satisfied.
    /// </summary>
    public abstract class ContentBase : UserControl, IPartImportsSatisfiedNotification
    {
        public abstract void OnImportsSatisfied();
    }
}
