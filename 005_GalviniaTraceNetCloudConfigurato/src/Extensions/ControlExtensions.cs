/*
 * Lazily walks a control tree depth-first and yields every nested control that is a T, each one
 * before its own descendants, with siblings in Controls order.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Galvinia.TraceNetCloud.Configurator.Extensions;

public static class ControlExtensions
{
    public static IEnumerable<T> Descendants<T>(this Control control) where T : class
    {
        foreach (Control child in control.Controls)
        {
            if (child is T matchingChild)
            {
                yield return matchingChild;
            }

            // Leaf controls are skipped, so recursion only enters controls that have children.
            if (child.HasChildren)
            {
                foreach (var descendant in Descendants<T>(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
