using System.IO;
using MapFeex;
using Xunit;

public class SectorEditorTests {
    // Map 3's block holds sectors 0 to 40, all at version 7 but sector 33 at 99999.
    static string WriteMapData() {
        string file = Path.GetTempFileName();
        string[] map3 = new string[41];
        for(int i = 0; i < map3.Length; i++) map3[i] = i == 33 ? "99999" : "7    ";
        File.WriteAllLines(file, new[] { "[map2]", "5    ", "5    ", "[map3]" });
        File.AppendAllLines(file, map3);
        return file;
    }

    [Fact]
    public void MarksTheSectorsInRadiusAndCommits() {
        string file = WriteMapData();
        string[] before = File.ReadAllLines(file);

        // Sector 32 starts row 1: to its left lies 31, the end of row 0, and the row above
        // holds 0 and 1, the row below 64 and 65, which have no lines.
        SectorEditor editor = new SectorEditor(file);
        editor.MarkSectorsInRadiusChanged(3, 32, 1);
        Assert.Equal(before, File.ReadAllLines(file));
        editor.CommitChanges();

        // Map 3's sector n stands on line 4 + n.
        before[4 + 0] = before[4 + 1] = before[4 + 32] = "8    ";
        before[4 + 33] = "0    ";
        Assert.Equal(before, File.ReadAllLines(file));
    }

    [Fact]
    public void TakesXAsTheRowAndSkipsWhatHasNoLine() {
        string file = WriteMapData();
        string[] before = File.ReadAllLines(file);

        SectorEditor editor = new SectorEditor(file);
        // x = 16 gives sector 32; sector 41 lies past map 3's last line, sector 2 past map
        // 2's block, and map 4 has no block.
        editor.MarkSectorChanged(3, 16, 0);
        editor.MarkSectorChanged(3, 41);
        editor.MarkSectorChanged(2, 2);
        editor.MarkSectorChanged(4, 0);
        editor.CommitChanges();

        string[] after = File.ReadAllLines(file);
        before[4 + 32] = "8    ";
        Assert.Equal(before, after);
    }
}
