using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService
{
    /// <summary>
    ///     Load managed API using native backend service
    /// </summary>
    public static class ServiceLoader
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///     Loads native assembly and get methods
        /// </summary>
        /// <param name="nativeAssembly">native assembly path</param>
        /// <returns>method accessor to call native method </returns>
        public static NativeMethodAccessor LoadAssembly(string nativeAssembly)
        {
            IntPtr libraryHandle = ValidateAssembly(nativeAssembly);

            var methodAccessor = new NativeMethod();
            foreach (Type signatureType in NativeMethodSignature.SignatureCollection)
            {
                string signatureName = signatureType.Name;
                Delegate procedure = LoadFunctionPointer(libraryHandle, signatureType);

                methodAccessor.Set(signatureName, procedure);
            }

            return methodAccessor;
        }

        internal static class AssemblyLocation
        {
            public static string AssemblyFileName = "JaldeVioAPI32.dll";

            public static string AssemblyPath = string.Empty;

            public static string AssemblyFullPath = string.Empty;

            static AssemblyLocation()
            {
                // Uses the Program Files folder for the current process bitness, so a 32-bit
                // process on 64-bit Windows resolves the x86 Program Files folder.
                AssemblyPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                    @"NVIDIA Corporation\Update Core");
                AssemblyFullPath = Path.Combine(AssemblyPath, AssemblyFileName);
            }
        }

        /// <summary>
        ///     Load the pre-registered native assembly
        /// </summary>
        /// <param name="nativeMethod">NativeMethod instance</param>
        /// <returns>status to load native assembly</returns>
        public static bool Load(out NativeMethodAccessor nativeMethod)
        {
            try
            {
                // found JaldeVioAPI in Program Files\NVIDIA Corporation\Update Core
                if (File.Exists(ServiceLoader.AssemblyLocation.AssemblyFullPath))
                {
                    nativeMethod = LoadAssembly(ServiceLoader.AssemblyLocation.AssemblyFullPath);
                    nativeMethod.Initialize();
                    return true;
                }

                // found JaldeVioAPI in the application's folder, by its full path, so neither the
                // current directory nor LoadLibrary's search order picks the file
                string applicationAssemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    ServiceLoader.AssemblyLocation.AssemblyFileName);
                if (File.Exists(applicationAssemblyPath))
                {
                    nativeMethod = LoadAssembly(applicationAssemblyPath);
                    nativeMethod.Initialize();
                    return true;
                }

                Logger.WarnFormat("Failed to lookup native assembly by looking path {0}",
                    ServiceLoader.AssemblyLocation.AssemblyFullPath);
            }
            catch (TypeLoadException typeLoadException)
            {
                Logger.FatalFormat("Failed to initialize backend api, {0}", typeLoadException.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.FatalFormat("Failed to initialize backend service, {0}", ex.Message);
                throw;
            }

            nativeMethod = new NullNativeMethod();
            return false;
        }

        /// <summary>
        ///     load function pointer in native library
        /// </summary>
        /// <param name="handle">native assembly handle</param>
        /// <param name="signatureType">type to present the native call signature</param>
        /// <param name="signatureName">optional signature name. type name will be used if this is null</param>
        /// <returns>found function pointer, null if not found</returns>
        private static Delegate LoadFunctionPointer(IntPtr handle, Type signatureType, string signatureName = null)
        {
            string procedureName = signatureName ?? signatureType.Name;
            IntPtr procedure = NativeWinMethods.GetProcAddress(handle, procedureName);
            if (procedure != IntPtr.Zero)
            {
                Delegate function = Marshal.GetDelegateForFunctionPointer(procedure, signatureType);
                // Any failure, including a missing export, ends in the exception below; this
                // method never returns null.
                if (function != null)
                {
                    return function;
                }
            }

            throw new EntryPointNotFoundException(string.Format("Entrypoint of function [{0}] could not be found",
                procedureName));
        }

        /// <summary>
        ///     validate native assembly
        /// </summary>
        /// <param name="nativeAssembly">native assembly path</param>
        /// <returns>assembly handle</returns>
        private static IntPtr ValidateAssembly(string nativeAssembly)
        {
            // parameter validation
            if (string.IsNullOrWhiteSpace(nativeAssembly))
            {
                throw new ArgumentNullException("nativeAssembly", "Assembly path should not be empty");
            }

            // file existence validation
            if (!File.Exists(nativeAssembly))
            {
                throw new FileNotFoundException("Assembly cannot be found", nativeAssembly);
            }

            // loading assembly
            IntPtr libraryHandle = NativeWinMethods.LoadLibrary(nativeAssembly);
            if (libraryHandle != IntPtr.Zero)
            {
                return libraryHandle;
            }

            throw new FileLoadException("Failed to load assembly", nativeAssembly);
        }
    }
}
