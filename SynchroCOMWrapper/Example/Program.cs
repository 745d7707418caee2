// EXAMPLE HOST: does the part of the native program that hosts the ATMS COM wrapper (the host itself cannot be had):
// Init with a native callback and a log configuration, upload Synchro's timing of an intersection into a bucket, and
// download the staging data for a date and time. The cloud services are the stand-ins of stubs/AtmsServices and
// Azurite (start it first: azurite --skipApiVersionCheck --location DIR).
// Usage: SAIntegrationHostExample [timing.json] ["MM/dd/yyyy HH:mm:ss"]
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.Model;
using Synchro.ATMS.Stubs;

namespace Synchro.ATMS.HostExample
{
    /// <summary>
    /// Unsafe because of the function pointer and the raw bytes written into the jump page.
    /// </summary>
    internal static unsafe class Program
    {
        /// <summary>
        /// Set by the callback on a FileUploaded message; Main waits on it for up to 10 s.
        /// </summary>
        private static readonly ManualResetEventSlim fileUploaded = new ManualResetEventSlim();

        // The host's callback: the wrapper calls it through a 32-bit function pointer with (0, message).
        [UnmanagedCallersOnly]
        private static void OnMessage(int intParam, IntPtr strParam)
        {
            // The wrapper passes the message as a UTF-16 string; intParam is not used.
            string message = Marshal.PtrToStringUni(strParam);
            Console.WriteLine($"callback: {message}");
            if (message.StartsWith("FileUploaded", StringComparison.Ordinal))
                fileUploaded.Set();
        }

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

        [DllImport("libc", SetLastError = true)]
        private static extern int mprotect(IntPtr addr, UIntPtr length, int prot);

        // Init takes the callback as an int, as a 32-bit native host passes it. A 64-bit process on Linux reaches its
        // callback through a jump placed in the low 2 GB; elsewhere only a 32-bit process can.
        private static int CallbackAsInt()
        {
            // UnmanagedCallersOnly lets OnMessage be taken as a native function pointer; it cannot
            // be called from managed code.
            IntPtr target = (IntPtr)(delegate* unmanaged<int, IntPtr, void>)&OnMessage;
            if (IntPtr.Size == 4)
                return target.ToInt32();
            if (!OperatingSystem.IsLinux())
                return 0;
            // Returning 0 tells Init to run without a callback, as Main reports.
            const int Read = 0x1, Write = 0x2, Exec = 0x4, Private = 0x02, Anonymous = 0x20, Low32Bit = 0x40, FixedNoReplace = 0x100000;
            IntPtr page = new IntPtr(-1);
            // X64 asks the kernel for a low address through Low32Bit. Arm64 has no such flag, so
            // fixed hints are probed in 16 MB steps (0x01000000), kept below 0x70000000;
            // FixedNoReplace makes an occupied hint fail instead of overwriting a mapping.
            if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
                page = mmap(IntPtr.Zero, (UIntPtr)4096, Read | Write, Private | Anonymous | Low32Bit, -1, IntPtr.Zero);
            else if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
                for (long hint = 0x10000000; hint < 0x70000000 && page == new IntPtr(-1); hint += 0x01000000)
                    page = mmap(new IntPtr(hint), (UIntPtr)4096, Read | Write, Private | Anonymous | FixedNoReplace, -1, IntPtr.Zero);
            // -1 is the failure value of mmap. An address above int.MaxValue would not fit the int
            // that Init takes.
            if (page == new IntPtr(-1) || page.ToInt64() > int.MaxValue)
                return 0;
            // The stub is 12 bytes on X64 and 16 on Arm64, with the 8-byte target embedded.
            byte* code = (byte*)page;
            if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
            {
                code[0] = 0x48; code[1] = 0xB8; // mov rax, target
                *(long*)(code + 2) = target.ToInt64();
                code[10] = 0xFF; code[11] = 0xE0; // jmp rax
            }
            else
            {
                *(uint*)code = 0x58000050; // ldr x16, target
                *(uint*)(code + 4) = 0xD61F0200; // br x16
                *(long*)(code + 8) = target.ToInt64();
            }
            // The page is written while only readable and writable, then made executable and
            // read-only. It is never unmapped, so the pointer stays valid for the whole process.
            mprotect(page, (UIntPtr)4096, Read | Exec);
            return page.ToInt32();
        }

        private static int Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample-intersection.json");
            // Invariant culture fixes the MM/dd/yyyy HH:mm:ss form shown in the usage line,
            // whatever the machine culture.
            string dateTime = args.Length > 1 ? args[1] : DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            using (AtmsLocalServices services = new AtmsLocalServices())
            {
                int callback = CallbackAsInt();
                SAIntegration integration = new SAIntegration();
                integration.Init(callback, Path.Combine(AppContext.BaseDirectory, "log4net.config"));
                Console.WriteLine(callback != 0 ? "Init with a callback" : "Init without a callback (no 32-bit pointer for it here)");

                BucketsDataModel bucket = new BucketsDataModel() { ATMSAgencyName = "Example Agency", ExchangeFolderName = "Example" };
                integration.CreateBucket(bucket);
                integration.SubscribeToBucket(bucket.BucketId, "Example Engineer");

                // An empty result means success; anything else is printed and ends the run with
                // exit code 1.
                string result = integration.UploadFile(File.ReadAllText(dataFile), "Example intersection", "1", "AM", "uploaded by the example host", bucket.BucketId, "C-1");
                Console.WriteLine(result == "" ? $"uploaded into bucket {bucket.BucketId}" : "upload: " + result);
                if (result != "")
                    return 1;
                // Without a callback no notification can arrive, so the wait is skipped.
                if (callback != 0 && !fileUploaded.Wait(TimeSpan.FromSeconds(10)))
                    Console.WriteLine("no FileUploaded notification within 10 s");

                // The returned string is used directly as the file id for GetStagingData.
                string fileId = integration.GetFilesForBucket(bucket.BucketId);
                Console.WriteLine($"staging data of file {fileId} at {dateTime}:");
                Console.WriteLine(integration.GetStagingData(fileId, bucket.BucketId, dateTime));
            }
            return 0;
        }
    }
}
