/*
 * Holds the registered handlers in one multicast delegate. A query runs them in registration order
 * against one shared list they append to, and returns what they added as an array.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace FirstFloor.XamlSpy.ComponentModel
{
    /// <summary>
    /// The property grid's value-UI service that the package offers: handlers registered here
    /// add their glyphs to a property's value, and are told when those items change.
    /// </summary>
    public class PropertyValueUIService : IPropertyValueUIService
    {
        private PropertyValueUIHandler handlers;

        public event EventHandler PropertyUIValueItemsChanged;

        public void AddPropertyValueUIHandler(PropertyValueUIHandler newHandler)
        {
            if (newHandler == null)
            {
                throw new ArgumentNullException("newHandler");
            }
            // Combine appends, so a handler added twice runs twice per query.
            handlers = (PropertyValueUIHandler)Delegate.Combine(handlers, newHandler);
        }

        public void RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler)
        {
            if (newHandler == null)
            {
                throw new ArgumentNullException("newHandler");
            }
            // Remove drops its last occurrence. Once none remain, handlers is null and queries
            // return an empty array.
            handlers = (PropertyValueUIHandler)Delegate.Remove(handlers, newHandler);
        }

        public PropertyValueUIItem[] GetPropertyUIValueItems(ITypeDescriptorContext context, PropertyDescriptor propDesc)
        {
            if (propDesc == null)
            {
                throw new ArgumentNullException("propDesc");
            }
            var items = new ArrayList();
            if (handlers != null)
            {
                handlers(context, propDesc, items);
            }
            // ToArray throws if a handler appended something other than a PropertyValueUIItem.
            return (PropertyValueUIItem[])items.ToArray(typeof(PropertyValueUIItem));
        }

        public void NotifyPropertyValueUIItemsChanged()
        {
            // Raises the event only; no handler is called.
            PropertyUIValueItemsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
