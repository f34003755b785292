using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
#if SILVERLIGHT
using Microsoft.Phone.Controls;
#endif
namespace FirstFloor.XamlSpy.Services
{
	public partial class UIService : RpcService
	{
		private static IEnumerable<ObjectInfo> SearchForInstances(SearchRequest request, ICollection<string> types, DependencyObject root)
		{
			var tree = DependencyHelper.GetDescendants(new Stack<DependencyObject>(new[] { root }))
							  .Where(delegate(DependencyObject c)
							  {
								  if (request.Names != null && !request.Names.Contains(c.GetName().RemoveFormatting()))
									  return false;
								  if (types != null && !types.Contains(c.GetType().FullName))
									  return false;
								  return true;
							  });
			foreach (var item in tree.Take(request.MaxResults))
			{
				yield return ObjectInfoFactory.Create(item);
			}
		}
	}
}
