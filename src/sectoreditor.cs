/*
 * Edits a map data file loaded as lines, turning coordinates into sector numbers on a grid 32
 * sectors wide with 16 units per sector. It marks sectors as changed one at a time or in a square
 * radius. CommitChanges writes the lines back over the file.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;

namespace MapFeex {
    public partial class SectorEditor {
        private static int MAX_SECTOR = 32;
        private static int SECTOR_DIMENSION = 16;

        public string MapDataFile { set; get; }
        private string[] Lines { set; get; }

        public SectorEditor(string file) {
            MapDataFile = file;
            Lines = File.ReadAllLines(file);
        }


        public void MarkSectorsInRadiusChanged(int mapNr, int sectorNr, int radius) {
            for(int y = -radius; y <= radius; y++) {
                for(int x = -radius; x <= radius; x++) {
                    // A neighbour that wraps into another row is rejected by the row check, e.g.
                    // sector 31 with x=1 gives 32, row 1 not 0.
                    int index = sectorNr + y * MAX_SECTOR + x;

                    if(index >= 0 && (index / MAX_SECTOR) == (sectorNr / MAX_SECTOR) + y)
                        MarkSectorChanged(mapNr, index);
                }
            }
        }

        public void MarkSectorsInRadiusChanged(int mapNr, int x, int y, int radius) {
            MarkSectorsInRadiusChanged(mapNr, GetSectorNumber(x, y), radius);
        }

        public void MarkSectorChanged(int mapNr, int x, int y) {
            MarkSectorChanged(mapNr, GetSectorNumber(x, y));
        }

        private bool IsLineMap(string line, out int mapNr) {
            // Only one digit is matched, so maps 0 to 9.
            Regex mapr = new Regex(@"\[map(\d){1}\]");
            Match m = mapr.Match(line);

            mapNr = 0;

            return m.Success && Int32.TryParse(m.Groups[1].Value, out mapNr);
        }

        private int GetSectorNumber(int x, int y) {
            // x picks the row, y the column: x=40, y=20 gives 2*32+1 = 65.
            return (x / SECTOR_DIMENSION) * MAX_SECTOR + y / SECTOR_DIMENSION;
        }

        private string SectorValue(int value) {
            value = Math.Abs(value);
            // Keeps the text at five characters, left-aligned and padded, e.g. 42 gives "42   ".
            if(value > 99999) value = 0;

            string valueStr = value.ToString();
            return valueStr + new String(' ', 5 - valueStr.Length);
        }

        public void CommitChanges() {
            File.WriteAllLines(MapDataFile, Lines);
        }
    }
}
