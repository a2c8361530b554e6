/*
 * Marks the map sectors around each running client as changed in a map data file, then enables
 * fast patching in that client. The optional second argument sets the radius, and each client gets
 * its own editor, which commits before the client is patched and disposed.
 */
using System;
using System.Collections.Generic;

namespace MapFeex {
    class Program {
        static void Main(string[] args) {
            if(args.Length == 0) {
                Console.WriteLine("usage: MapFeex.exe <map data file> [radius in sectors, default 1]");
                return;
            }
            // A non-numeric radius makes Int32.Parse throw before any client is looked up.
            int radius = args.Length > 1 ? Int32.Parse(args[1]) : 1;

            List<FaldonClient> clients = FaldonInfoProvider.ActiveClients;
            if(clients.Count == 0)
                Console.WriteLine("No client running; searched: " + String.Join(", ", FaldonInfoProvider.FaldonInstallDirectories));

            foreach(FaldonClient client in clients) {
                Console.WriteLine(client + ": map " + client.Map + " at " + client.X + ", " + client.Y);

                SectorEditor editor = new SectorEditor(args[0]);
                editor.MarkSectorsInRadiusChanged(client.Map, client.X, client.Y, radius);
                editor.CommitChanges();

                client.EnableFastPatching();
                client.Dispose();
            }
        }
    }
}
