using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MapFeex {
    /// <summary>
    /// Wraps one handle to one process; Process must be set before OpenProcess.
    /// </summary>
    class MemoryEditor {
        public Process Process { set; get; }

        /// <summary>
        /// Stays zero until OpenProcess, which also returns zero when it fails.
        /// </summary>
        private IntPtr ProcessHandle = IntPtr.Zero;

        /// <summary>
        /// kernel32 signatures; each function returns nonzero on success.
        /// </summary>
        private class ProcessMemoryReaderApi {
            // constants information can be found in <winnt.h>
            [Flags]
            public enum ProcessAccessType {
                PROCESS_TERMINATE = (0x0001),
                PROCESS_CREATE_THREAD = (0x0002),
                PROCESS_SET_SESSIONID = (0x0004),
                PROCESS_VM_OPERATION = (0x0008),
                PROCESS_VM_READ = (0x0010),
                PROCESS_VM_WRITE = (0x0020),
                PROCESS_DUP_HANDLE = (0x0040),
                PROCESS_CREATE_PROCESS = (0x0080),
                PROCESS_SET_QUOTA = (0x0100),
                PROCESS_SET_INFORMATION = (0x0200),
                PROCESS_QUERY_INFORMATION = (0x0400)
            }

            // function declarations are found in the MSDN and in <winbase.h>
            // process access rights found here:
            // http://msdn.microsoft.com/en-us/library/ms684880(VS.85).aspx
            [DllImport("kernel32.dll")]
            public static extern IntPtr OpenProcess(uint dwDesiredAccess, int bInheritHandle, uint dwProcessId);
            [DllImport("kernel32.dll")]
            public static extern int CloseHandle(IntPtr hObject);

            // function declarataions are found in the MSDN and in <winbase.h>
            [DllImport("kernel32.dll")]
            public static extern int ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, [In, Out]byte[] buffer, uint size, out IntPtr lpNumberOfBytesRead);
            [DllImport("kernel32.dll")]
            public static extern int WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, [In, Out]byte[] buffer, uint size, out IntPtr lpNumberOfBytesWritten);
        }

        public void OpenProcess() {
            // here we are using a KERNEL32 API via a C# wrapper
            ProcessMemoryReaderApi.ProcessAccessType access = ProcessMemoryReaderApi.ProcessAccessType.PROCESS_VM_OPERATION |
                                                              ProcessMemoryReaderApi.ProcessAccessType.PROCESS_VM_READ |
                                                              ProcessMemoryReaderApi.ProcessAccessType.PROCESS_VM_WRITE;

            // VM_READ is needed for reads, VM_WRITE and VM_OPERATION for writes. The 1 makes the
            // handle inheritable by child processes.
            ProcessHandle = ProcessMemoryReaderApi.OpenProcess((uint)access, 1, (uint)Process.Id);
        }

        public void CloseHandle() {
            try {
                ProcessMemoryReaderApi.CloseHandle(ProcessHandle);
            } catch { }
        }

        // read data out of the memory of an external process
        public byte[] ReadProcessMemory(IntPtr MemoryAddress, UInt32 bytesToRead, out int bytesRead) {
            // A failed read throws, so a zero-filled buffer is never taken for the process' memory.
            byte[] buffer = new byte[bytesToRead];
            IntPtr ptrBytesRead;

            if(ProcessMemoryReaderApi.ReadProcessMemory(ProcessHandle, MemoryAddress, buffer, bytesToRead, out ptrBytesRead) == 0)
                throw new InvalidOperationException("ReadProcessMemory failed at 0x" + MemoryAddress.ToString("x"));

            bytesRead = ptrBytesRead.ToInt32();

            return buffer;
        }

        // write to memory of an external process
        public void WriteProcessMemory(IntPtr MemoryAddress, byte[] bytesToWrite, out int bytesWritten) {
            IntPtr ptrBytesWritten;

            // The whole array is written, so its length sets the size.
            ProcessMemoryReaderApi.WriteProcessMemory(ProcessHandle, MemoryAddress, bytesToWrite, (uint)bytesToWrite.Length, out ptrBytesWritten);

            bytesWritten = ptrBytesWritten.ToInt32();
        }
    }
}
