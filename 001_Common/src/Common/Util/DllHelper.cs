/*
 * Wraps a native module loaded through kernel32 LoadLibrary and hands out managed delegates for
 * its exported functions via GetProcAddress. The module is released with FreeLibrary, either from
 * Dispose or from the finalizer. The handle in _lib is the only state; CleanUp zeroes it after
 * freeing, so later cleanup calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Util
{
    /// <summary>
    /// 加载dll帮助类
    /// </summary>
    public sealed class DllHelper : IDisposable
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string Path);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr Lib, string FuncName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr lib);

        private IntPtr _lib;

        /// <param name="path">dll路径</param>
        public DllHelper(string path)
        {
            _lib = LoadLibrary(path);
            if (_lib == IntPtr.Zero)
            {
                throw new System.DllNotFoundException("所查找的dll没有找到或dll句柄已关闭!" + path);
            }
        }

        /// <summary>
        /// 调用dll函数/方法
        /// </summary>
        /// <param name="funName">函数名/方法名</param>
        /// <param name="type">委托</param>
        /// <returns></returns>
        public Delegate Invoke(string funName, Type type)
        {
            // type must be a delegate type whose signature matches the export, and the caller
            // casts the returned Delegate to it; such delegates should not be called after
            // Dispose, since the module may then be unloaded.
            IntPtr p = GetProcAddress(_lib, funName);
            if (p == IntPtr.Zero)
            {
                throw new System.EntryPointNotFoundException("入口函数没找到!");
            }
            return Marshal.GetDelegateForFunctionPointer(p, type);
        }


        ~DllHelper()
        {
            CleanUp(false);
        }


        public void Dispose()
        {
            // Finalization is suppressed before freeing, so if FreeLibrary fails and CleanUp
            // throws, the finalizer will not try again.
            GC.SuppressFinalize(this);
            CleanUp(true);
        }

        /// <summary>
        /// 清理dll句柄
        /// </summary>
        /// <param name="disposing"></param>
        private void CleanUp(bool disposing)
        {
            // The lock keeps concurrent cleanup calls from freeing the same handle twice.
            lock (this)
            {
                if (this._lib != IntPtr.Zero)
                {
                    var result = FreeLibrary(this._lib);
                    if (!result)
                    {
                        throw new Exception("清理资源错误！");
                    }
                    this._lib = IntPtr.Zero;
                }
            }
        }
    }
}
