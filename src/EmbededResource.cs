/*
 * Moves resources built into this assembly to where the runtime can load them. Native DLLs are
 * written to a folder and loaded with LoadLibrary, and managed assemblies are loaded straight from
 * their bytes. ExtractEmbeddedResource passes its path to LoadDll, and
 * LoadUnmanagedLibraryFromResource joins the two and turns any exception into false.
 * LoadDLLFromAssembly instead hooks assembly resolution so that references that can't otherwise be
 * found are looked up among the manifest resources.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BGAHelperLib.Properties;

namespace BGAHelperLib
{
    public class EmbededResource
    {

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        public static bool LoadUnmanagedLibraryFromResource(string resourceName, string strFileName, string strDirPath)
        {
            try
            {
                string dllPath = EmbededResource.ExtractEmbeddedResource(resourceName, strFileName, strDirPath, false);
                EmbededResource.LoadDll(dllPath);
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        public static System.Reflection.Assembly LoadManagedLibraryFromResource(String dllName, String resNamePattern)
        {
            return Assembly.Load(EmbededResource.ReadFromEmbededResource(resNamePattern));
        }

        public static byte[] ReadFromEmbededResource(string resourceName)
        {
            // ResourceManager.GetObject gives null for a missing name, and the cast throws if the
            // resource is not a byte array.
            return (byte[])Resources.ResourceManager.GetObject(resourceName, Resources.Culture);
        }

        public static string ReadStringFromEmbededResource(string resourceName)
        {
            return (string)Resources.ResourceManager.GetObject(resourceName, Resources.Culture);
        }

        public static string ExtractEmbeddedResource(string resourceName, string strFileName, string strDirPath, bool bOverwrite = false)
        {
            byte[] dllBytes = ReadFromEmbededResource(resourceName);

            if (!Directory.Exists(strDirPath))
            {
                Directory.CreateDirectory(strDirPath);
            }

            string extractedFilePath = Path.Combine(strDirPath, strFileName);

            // Check file already exists
            bool bWriteFlag = true;
            // With bOverwrite the file is deleted and rewritten. Otherwise an identical copy is
            // left as it is and a differing one is replaced. The path is returned in every case.
            if (File.Exists(extractedFilePath))
            {
                if (bOverwrite)
                {
                    File.Delete(extractedFilePath);
                }
                else
                {
                    //If the file already exists, and not byte to byte identical, we write the new version.
                    byte[] a = File.ReadAllBytes(extractedFilePath);
                    if (Enumerable.SequenceEqual(dllBytes, a))
                    {
                        bWriteFlag = false;
                    }
                }

            }

            if (bWriteFlag)
            {
                File.WriteAllBytes(extractedFilePath, dllBytes);
            }

            return extractedFilePath;
        }

        public static void LoadDll(string strFilePath)
        {
            if (strFilePath == "")
            {
                throw new Exception("Please call ExtractEmbeddedDlls before LoadDll");
            }

            // LoadLibrary returns zero on failure. SetLastError keeps the Win32 error code, but
            // only the path goes into the exception.
            IntPtr pInvokeReturn = EmbededResource.LoadLibrary(strFilePath);
            if (pInvokeReturn == IntPtr.Zero)
            {
                throw new DllNotFoundException("Unable to load library: " + strFilePath);
            }
        }

        public void LoadDLLFromAssembly()
        {
            // Each call adds one more handler to the current AppDomain. Returning null lets
            // resolution pass to other handlers or fail as usual.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                String resourceName = new AssemblyName(args.Name).Name + ".dll";
                var resource = Array.Find(GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(resourceName, StringComparison.CurrentCultureIgnoreCase));
                if (resource == null)
                {
                    return null;
                }
            
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                {
                    Byte[] assemblyData = new Byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    return Assembly.Load(assemblyData);
                }
            };
        }
    }
}
