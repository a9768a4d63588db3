/*
 * P/Invoke declarations for finding the monitor nearest a window and reading its bounds, with
 * managed layouts of the Win32 MONITORINFO, RECT, POINT and MINMAXINFO data.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Interop
{
  internal class MonitorApi
  {
    /// <summary>
    /// Win32 message id 0x24, sent when a window's size or position limits are queried.
    /// </summary>
    public const int WM_GETMINMAXINFO = 36;

    public const int MONITOR_DEFAULTTONEAREST = 2;

    [DllImport("user32.dll", EntryPoint = "MonitorFromWindow")]
    public static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

    [DllImport("user32.dll", EntryPoint = "GetMonitorInfo")]
    public static extern bool GetMonitorInfo(HandleRef monitor, [In, Out] MonitorInfo info);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MonitorInfo
    {
      /// <summary>
      /// Must hold the marshaled size of this class before GetMonitorInfo is called, as Win32
      /// requires.
      /// </summary>
      public int cbSize;

      public Rect rcMonitor;

      /// <summary>
      /// Work area: the monitor rectangle minus the taskbar and docked bars.
      /// </summary>
      public Rect rcWork;

      public int dwFlags;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
      public char[] szDevice;
    }

    public struct Point
    {
      public int x;

      public int y;

      public Point(int x, int y)
      {
        this.x = x;
        this.y = y;
      }
    }

    public struct Rect
    {
      public int Left;

      public int Top;

      public int Right;

      public int Bottom;
    }

    public struct MinMaxInfo
    {
      public Point ptReserved;

      public Point ptMaxSize;

      public Point ptMaxPosition;

      public Point ptMinTrackSize;

      public Point ptMaxTrackSize;
    }
  }
}
