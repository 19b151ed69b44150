/*
 * Wraps a native queue library that ships as an embedded resource. The first Initialize extracts
 * and loads the DLL, then creates one static native handle that Push fills, Save stores, Dispatch
 * sends and Dispose or Clear frees. All state lives in two static fields: a loaded flag that
 * nothing resets, and the handle, where zero means no queue. Push, Save, Dispose and Clear return
 * false until the library is loaded and a handle exists, while Dispatch needs only the library.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;

namespace BGAHelperLib
{
    public class DispatchQueue
    {
        /// <summary>
        /// Set once the DLL has been extracted and loaded, and never set back to false.
        /// </summary>
        static bool m_bDQLibInitiated = false;
        /// <summary>
        /// Native handle shared by every method. Dispose and Clear return it to zero so that the
        /// next Initialize creates a new one.
        /// </summary>
        private static IntPtr m_pDispatchQueue = IntPtr.Zero;

        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateDispatchQueue([MarshalAs(UnmanagedType.LPWStr)] string fileName);

        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool InitializeDispatchQueue(IntPtr pObj);

        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PushToDispatchQueue(IntPtr pObj, [MarshalAs(UnmanagedType.LPWStr)] string pingData);

        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SaveDispatchQueue(IntPtr pObj);

        /// <summary>
        /// Takes only the sender and no queue handle, so Dispatch can call it without checking the
        /// handle.
        /// </summary>
        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DispatchQueueData([MarshalAs(UnmanagedType.LPWStr)] string sender);

        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ClearDispatchQueue(IntPtr pObj);

        [DllImport("DispatchQueue.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DisposeDispatchQueue(IntPtr pObj);

        private static bool InitializeLibraries()
        {
            if (!m_bDQLibInitiated)
            {
                var strEmbedDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                strEmbedDir = Path.Combine(strEmbedDir, "Microsoft\\BGAHelperLib");

                // Loading the extracted file before any P/Invoke call lets the DllImport name
                // match this already loaded module. On failure the flag stays false, so the next
                // call tries again.
                m_bDQLibInitiated = EmbededResource.LoadUnmanagedLibraryFromResource("DispatchQueueDLL", "DispatchQueue.dll", strEmbedDir);
            }

            return m_bDQLibInitiated;
        }

        public static bool Initialize(string strFileName)
        {
            bool bReturn = m_bDQLibInitiated;
            if (!m_bDQLibInitiated)
            {
                bReturn = InitializeLibraries();
            }

            if (bReturn)
            {
                // An existing handle is reused, so the file name only counts on the first call
                // after start-up, Dispose or Clear.
                if(m_pDispatchQueue == IntPtr.Zero)
                {
                    m_pDispatchQueue = CreateDispatchQueue(strFileName);
                }

                // A failed library load gives false, and so does a zero handle from create.
                // Otherwise the result is the native initialize result, which runs again on every
                // call while a handle is live.
                bReturn = (m_pDispatchQueue != IntPtr.Zero);

                if(m_pDispatchQueue != IntPtr.Zero)
                {
                    bReturn = InitializeDispatchQueue(m_pDispatchQueue);
                }
            }

            return bReturn;
        }

        public static bool Push(string strPingData)
        {
            bool bReturn = false;
            if (!m_bDQLibInitiated)
            {
                return false;
            }

            if (m_pDispatchQueue != IntPtr.Zero)
            {
                bReturn = true;
                // True only means the data was handed over, because the native push reports
                // nothing.
                PushToDispatchQueue(m_pDispatchQueue, strPingData);
            }

            return bReturn;
        }

        public static bool IsZeroExhaust()
        {
            bool bReturn = false;

            // A missing key or value gives false, since the default 0 fails the nonzero test. A
            // stored 1 gives true.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main");
            if (key != null)
            {
                int value = 0;
                value = (int)key.GetValue("DisableFirstRunCustomize", value);
                if (value != 0)
                {
                    bReturn = true;
                }
                key.Close();
            }

            return bReturn;
        }

        public static bool Save()
        {
            bool bReturn = false;
            if (!m_bDQLibInitiated)
            {
                return false;
            }
            if (m_pDispatchQueue != IntPtr.Zero)
            {
                bReturn = true;
                // With the registry flag on, the queue is emptied first, so an empty queue is what
                // gets saved.
                if (IsZeroExhaust())
                {
                    ClearDispatchQueue(m_pDispatchQueue);
                }

                SaveDispatchQueue(m_pDispatchQueue);
            }

            return bReturn;
        }

        public static bool Dispatch(string strSender)
        {
            bool bReturn = false;

            // Only the library flag is checked, not the handle. With the registry flag on, the
            // queued data is cleared rather than sent, and true is still returned.
            if (m_bDQLibInitiated)
            {
                bReturn = true;
                if (IsZeroExhaust())
                {
                    ClearDispatchQueue(m_pDispatchQueue);
                }
                else
                {
                    DispatchQueueData(strSender);
                }
            }

            return bReturn;
        }

        public static bool Dispose()
        {
            bool bReturn = false;
            if (!m_bDQLibInitiated)
            {
                return false;
            }
            if (m_pDispatchQueue != IntPtr.Zero)
            {
                bReturn = true;
                // Zeroing the handle makes later Push and Save return false and lets Initialize
                // build a fresh queue.
                DisposeDispatchQueue(m_pDispatchQueue);
                m_pDispatchQueue = IntPtr.Zero;
            }

            return bReturn;
        }

        /// <summary>
        /// Empties the native queue and then frees the handle. Initialize must run again before
        /// Push or Save can succeed.
        /// </summary>
        public static bool Clear()
        {
            bool bReturn = false;
            if (!m_bDQLibInitiated)
            {
                return false;
            }
            if (m_pDispatchQueue != IntPtr.Zero)
            {
                bReturn = true;
                ClearDispatchQueue(m_pDispatchQueue);
                DisposeDispatchQueue(m_pDispatchQueue);
                m_pDispatchQueue = IntPtr.Zero;
            }

            return bReturn;
        }
    }
}
