/*
 * Small WPF helpers: one swaps a button's content for an image loaded from a path, the other walks
 * the visual tree and yields descendants of a given type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FarStat.Business
{
    class CommonFunctions
    {
        /// <summary>
        /// A relative uri is resolved against the current working directory before loading; the
        /// image is fixed at 65 by 15.
        /// </summary>
        public void ChangingIcon(string uri, Button button)
        {
            String absolutePath = System.IO.Path.GetFullPath(uri);
            button.Content = new Image
            {
                Source = new BitmapImage(new Uri(absolutePath)),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Width = 65,
                Height = 15,
            };
        }

        /// <summary>
        /// Walks depth-first, yielding a matching child before its own descendants; a null root
        /// yields nothing, and the walk runs lazily as the caller enumerates.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

    }
}
