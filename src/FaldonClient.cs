using System;
using System.Diagnostics;
using System.Text;

namespace MapFeex {
    public class FaldonClient : IDisposable {
        public Process Process { set; get; }

        private MemoryEditor Editor { set; get; }

        /// <summary>
        /// The handle is opened here and released by Dispose, or else by the finalizer.
        /// </summary>
        public FaldonClient(Process p) {
            Process = p;
            Editor = new MemoryEditor();
            Editor.Process = Process;
            Editor.OpenProcess();
        }

        ~FaldonClient() {
            Editor.CloseHandle();
        }

        public void Dispose() {
            Editor.CloseHandle();
            GC.SuppressFinalize(this);
        }

        public void EnableFastPatching() {
            WriteMemory(0x73a6bc, 1);
        }

        public int X { get { return ReadMemory(0x516484); } }
        public int Y { get { return ReadMemory(0x516488); } }
        public int Map { get { return ReadMemory(0x73a614); } }

        /// <summary>
        /// Any exception is swallowed, so a failed write goes unnoticed.
        /// </summary>
        public void WriteMemory(int mem, int value) {
            try {
                int bytesWritten;
                Editor.WriteProcessMemory((IntPtr)mem, BitConverter.GetBytes(value), out bytesWritten);
            } catch {
            }
        }

        /// <summary>
        /// Reads four bytes as an Int32; a failed read throws rather than yield a 0.
        /// </summary>
        public int ReadMemory(int mem) {
            int bytesRead;
            byte[] memory = Editor.ReadProcessMemory((IntPtr)mem, 4, out bytesRead);

            return BitConverter.ToInt32(memory, 0);
        }

        public override string ToString() {
            return Process.MainModule.FileName;
        }
    }
}
