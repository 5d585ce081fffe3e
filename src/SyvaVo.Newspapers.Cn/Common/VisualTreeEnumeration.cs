/*
 * Extension methods that walk the visual tree lazily through VisualTreeHelper. The pages use them
 * to find the ScrollViewer inside a ListBox template.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace SyvaVo.Newspapers.Cn
{
    public static class VisualTreeEnumeration
    {
        /// <summary>
        /// Yields each child, then that child's descendants, before going on to the next sibling,
        /// so nodes come out depth-first in pre-order.
        /// </summary>
        public static IEnumerable<DependencyObject> Descendents(this DependencyObject root, int depth)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                yield return child;
                if (depth > 0)
                {
                    foreach (var descendent in Descendents(child, --depth))
                    {
                        yield return descendent;
                    }
                }
            }
        }

        public static IEnumerable<DependencyObject> Descendents(this DependencyObject root)
        {
            // Int32.MaxValue as the depth lets the walk reach the whole tree in practice.
            return root.Descendents(Int32.MaxValue);
        }

        /// <summary>
        /// Yields the parent chain, nearest first, and stops at the first null parent.
        /// </summary>
        public static IEnumerable<DependencyObject> Ancestors(this DependencyObject root)
        {
            var current = VisualTreeHelper.GetParent(root);
            while (current != null)
            {
                yield return current;
                current = VisualTreeHelper.GetParent(current);
            }
        }
    }
}
