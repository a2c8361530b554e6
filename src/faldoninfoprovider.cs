/*
 * Finds installs of the game client on local drives and wraps the running copies of it.
 * FaldonInstallDirectories builds candidate paths on each drive from a folder name read from the
 * registry, or a default, and keeps only those that exist. It caches the result in a static field,
 * so later calls reuse it. ActiveClients checks every process against those directories and wraps
 * each match in a FaldonClient, which holds an open process handle until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace MapFeex {
    public class FaldonInfoProvider {
        private static List<string> installdirs = null;

        public static List<string> FaldonInstallDirectories {
            get {
                // Once cached, directories installed or removed later in this process are not
                // seen.
                if(installdirs != null) return installdirs;

                // Relative default folder, replaced by the registry value when the key and value
                // are present; any failure keeps the default.
                string gamedir = "Illusory Studios\\Faldon";

                //try to get path from registry
                try { gamedir = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Illusory Studios\Faldon\Install").GetValue("FolderName").ToString(); } catch(Exception) {}

                string progfiles = "Program Files";
                string docssettings = "Documents and Settings\\" + Environment.UserName + "\\Local Settings\\Application Data";
                string users = "Users\\" + Environment.UserName + "\\AppData\\Local";

                List<string> installdirectories = new List<string>();

                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach(DriveInfo drive in drives) {
                    // Skips the floppy drive.
                    if(drive.ToString().StartsWith("A:")) continue;

                    if(drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable) {
                        // Three candidates per fixed or removable drive, e.g. C:\Program Files\
                        // plus the game folder.
                        installdirectories.Add(drive.Name + progfiles + "\\" + gamedir);
                        installdirectories.Add(drive.Name + docssettings + "\\" + gamedir);
                        installdirectories.Add(drive.Name + users + "\\" + gamedir);
                    }
                }

                //check if directories exist
                // Runs backwards so RemoveAt does not shift entries not yet checked.
                for(int i = installdirectories.Count - 1; i >= 0; i--) {
                    if(Directory.Exists(installdirectories[i]) == false) {
                        installdirectories.RemoveAt(i);
                    }
                }

                installdirs = installdirectories;
                return installdirectories;
            }
        }

        public static List<FaldonClient> ActiveClients {
            get {
                Process[] pl = Process.GetProcesses();
                List<FaldonClient> retval = new List<FaldonClient>();

                foreach(Process p in pl) {
                    try {
                        // Reading MainModule throws for processes that can't be inspected; the
                        // catch below skips them.
                        string processName = p.MainModule.FileName;

                        foreach(string installDirectory in FaldonInstallDirectories) {
                            // Compares full paths ignoring case.
                            if((installDirectory + "\\client.exe").Equals(processName, StringComparison.CurrentCultureIgnoreCase))
                                retval.Add(new FaldonClient(p));
                        }
                    } catch(Exception) { }
                }

                return retval;
            }
        }
    }
}
