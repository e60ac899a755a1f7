using System;
using System.IO;
using NVIDIA.UpdateService.Backend;
using Xunit;

namespace NVIDIA.UpdateService.Tests
{
    [Collection("Backend")]
    public class ServiceLoaderTests
    {
        [Fact]
        public void LoadsEverySignatureAndDeinitialisesOnDispose()
        {
            NativeMethodAccessor methods;
            using (var backend = new Backend())
            {
                // Kept outside the using block so the methods can still be called after
                // Backend.Dispose has run.
                methods = backend.Methods;
                Assert.IsType<NativeMethod>(methods);
                var enabled = false;
                Assert.Equal(ReturnCode.RETURN_CODE_OK, methods.Load<NativeMethodSignature.GetEnableUpdates>()(ref enabled));
                Assert.True(enabled);
            }

            var frequency = CheckFrequency.CHECK_DAILY;
            // After disposal a call does not throw; it returns NOTINIT.
            Assert.Equal(ReturnCode.RETURN_CODE_NOTINIT, methods.Load<NativeMethodSignature.GetCheckFrequency>()(ref frequency));
        }

        [Fact]
        public void WithoutTheBackendLoadGivesTheNullMethods()
        {
            // A copy in the current folder is not the application's own backend.
            var installed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JaldeVioAPI32.dll");
            var current = Environment.CurrentDirectory;
            // The current directory changes first, so the moved DLL lands in the temp folder,
            // where the loader must not pick it up.
            Environment.CurrentDirectory = Path.GetTempPath();
            File.Move(installed, "JaldeVioAPI32.dll");
            try
            {
                NativeMethodAccessor methods;
                Assert.False(ServiceLoader.Load(out methods));
                Assert.IsType<NullNativeMethod>(methods);
                var enabled = false;
                // Signatures the null methods know answer NOTINIT, while signatures they lack
                // throw on Load.
                Assert.Equal(ReturnCode.RETURN_CODE_NOTINIT, methods.Load<NativeMethodSignature.GetEnableUpdates>()(ref enabled));
                Assert.Throws<EntryPointNotFoundException>(() => methods.Load<NativeMethodSignature.TCSaveInformation>());
            }
            finally
            {
                // Puts the DLL back so the other backend tests in this collection can load it
                // again.
                File.Move("JaldeVioAPI32.dll", installed);
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void LoadAssemblyRefusesEmptyAndMissingPaths()
        {
            Assert.Throws<ArgumentNullException>(() => ServiceLoader.LoadAssembly(" "));
            var missing = Assert.Throws<FileNotFoundException>(() => ServiceLoader.LoadAssembly("missing.dll"));
            Assert.Equal("missing.dll", missing.FileName);
            Assert.Equal("Assembly cannot be found", missing.Message);
        }

        [Fact]
        public void InitialiseFailsWhenTheBackendCannotStart()
        {
            Environment.SetEnvironmentVariable("JALDEVIO_STANDIN_FOLDER", null);
            NativeMethodAccessor methods;
            Assert.Throws<TypeLoadException>(() => ServiceLoader.Load(out methods));
        }
    }
}
