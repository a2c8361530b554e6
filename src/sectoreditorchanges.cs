using System;

namespace MapFeex {
    public partial class SectorEditor {
        public void MarkSectorChanged(int mapNr, int sectorNr) {
            // A map's block is the lines after its [mapN] line up to the next map line, one
            // sector a line from sector 0.
            int lineMapNr;
            int sector = 0;
            bool inMap = false;

            for(int i = 0; i < Lines.Length; i++) {
                if(IsLineMap(Lines[i], out lineMapNr)) {
                    inMap = lineMapNr == mapNr;
                    sector = 0;
                } else if(inMap && sector++ == sectorNr) {
                    // Another version makes the client fetch the sector again.
                    Lines[i] = SectorValue(Int32.Parse(Lines[i]) + 1);
                    return;
                }
            }
        }
    }
}
