/*
 * Small static helpers for WPF code: copying an array into an ObservableCollection, letting the
 * dispatcher run queued work while the caller waits, finding an element of an exact type up or
 * down the visual tree, and building pack URIs for resources in an assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Common.Util
{
    public class WPFHelper
    {
        public static ObservableCollection<T> ConvertList2ObserveableCollection<T>(T[] temp)
        {
            var scheduleInProcessOwner = new ObservableCollection<T>();

            var data = new List<T>();

            // A null or empty array yields an empty collection; otherwise items are added in array
            // order.
            if (temp != null && temp.Count() > 0)
            {
                data = temp.ToList();
            }


            data.ForEach(p => { scheduleInProcessOwner.Add(p); });

            return scheduleInProcessOwner;
        }

        public static void DoEvents()
        {
            // The callback that ends the frame runs at Background priority, so PushFrame returns
            // only after the dispatcher has handled pending work of higher priority, such as input
            // and rendering.
            DispatcherFrame frame = new DispatcherFrame(true);
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(r => { ((DispatcherFrame)r).Continue = false; }), frame);
            Dispatcher.PushFrame(frame);
        }

        public static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches the exact type only, not subclasses; source itself is returned if it
            // matches, and null once the root is passed without a match.
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source;
        }

        /// <summary>
        /// Searches source and its whole subtree, depth first, for the exact type T. Returns null
        /// when nothing matches.
        /// </summary>
        public static DependencyObject VisualDownwardSearch<T>(DependencyObject source)
        {
            if (source == null || source.GetType() == typeof(T))
            {
                return source;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(source); i++)
            {
                DependencyObject found = VisualDownwardSearch<T>(VisualTreeHelper.GetChild(source, i));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static Uri Path2Uri(string pathInApplication, Assembly assembly = null)
        {
            // Defaults to the assembly that called this method.
            if (assembly == null) assembly = Assembly.GetCallingAssembly();
            // The path must be non-empty; "/Images/a.png" and "Images/a.png" yield the same URI.
            if (pathInApplication[0] == '/')
            {
                pathInApplication = pathInApplication.Substring(1);
            }
            return new Uri(@"pack://application:,,,/" + assembly.GetName().Name + ";component/" + pathInApplication, UriKind.Absolute);
        }
    }
}
