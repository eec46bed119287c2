/*
 * Holds the fixed table of playable levels, indexed from 0, with bounds-checked lookup. Each entry
 * gives the level's time limit in seconds and a list of fractions v. It also holds the three load
 * targets that GameController compares with the loaded total to award one, two or three stars.
 * When a level starts, the whole entry is handed to the spawner.
 */
using UnityEngine;

public class Levels {
  /// <summary>
  /// Entries are positional: GameController's curLevel 0 is the first entry, and the first
  /// constructor argument is only stored as number.
  /// </summary>
  private Levels.LevelInfo[] level = { 
    new Levels.LevelInfo(1, 30, new double[] { 0, 1, 0 }, 58, 65, 71),
    new Levels.LevelInfo(2, 30, new double[] { 0.5, 0.5, 0 }, 39, 44, 48),
    new Levels.LevelInfo(3, 30, new double[] { 0.4, 0.3, 0.3 }, 54, 61, 67),
    new Levels.LevelInfo(4, 21, new double[] { 0.4, 0.3, 0.3 }, 54, 61, 67),
    new Levels.LevelInfo(5, 22, new double[] { 0.4, 0.3, 0.3 }, 55, 62, 68),
    new Levels.LevelInfo(6, 23, new double[] { 0.4, 0.3, 0.3 }, 56, 63, 69),
    new Levels.LevelInfo(7, 24, new double[] { 0.4, 0.3, 0.3 }, 71, 79, 86),
    new Levels.LevelInfo(8, 25, new double[] { 0.4, 0.3, 0.3 }, 72, 80, 88),
    new Levels.LevelInfo(9, 26, new double[] { 0.4, 0.3, 0.3 }, 72, 81, 89),
    new Levels.LevelInfo(10, 27, new double[] { 0.4, 0.3, 0.3 }, 88, 98, 107),
    new Levels.LevelInfo(11, 28, new double[] { 0.4, 0.3, 0.3 }, 89, 99, 108),
    new Levels.LevelInfo(12, 29, new double[] { 0.4, 0.3, 0.3 }, 90, 100, 110),
    new Levels.LevelInfo(13, 30, new double[] { 0.4, 0.3, 0.3 }, 106, 118, 129),
    new Levels.LevelInfo(14, 31, new double[] { 0.4, 0.3, 0.3 }, 107, 119, 130),
    new Levels.LevelInfo(15, 32, new double[] { 0.4, 0.3, 0.3 }, 108, 120, 132),
    new Levels.LevelInfo(16, 33, new double[] { 0.4, 0.3, 0.3 }, 125, 139, 152),
    new Levels.LevelInfo(17, 34, new double[] { 0.4, 0.3, 0.3 }, 126, 141, 155),
    new Levels.LevelInfo(18, 35, new double[] { 0.4, 0.3, 0.3 }, 127, 142, 156),
    new Levels.LevelInfo(19, 36, new double[] { 0.4, 0.3, 0.3 }, 144, 161, 177),
    new Levels.LevelInfo(20, 37, new double[] { 0.4, 0.3, 0.3 }, 146, 163, 179),
    new Levels.LevelInfo(21, 38, new double[] { 0.4, 0.3, 0.3 }, 164, 183, 201),
    new Levels.LevelInfo(22, 39, new double[] { 0.4, 0.3, 0.3 }, 166, 185, 203),
    new Levels.LevelInfo(23, 40, new double[] { 0.4, 0.3, 0.3 }, 185, 206, 226),
    new Levels.LevelInfo(24, 41, new double[] { 0.4, 0.3, 0.3 }, 187, 208, 228),
    new Levels.LevelInfo(25, 42, new double[] { 0.4, 0.3, 0.3 }, 189, 210, 231),
    new Levels.LevelInfo(26, 43, new double[] { 0.4, 0.3, 0.3 }, 207, 231, 254),
    new Levels.LevelInfo(27, 44, new double[] { 0.4, 0.3, 0.3 }, 210, 234, 257),
    new Levels.LevelInfo(28, 45, new double[] { 0.4, 0.3, 0.3 }, 230, 256, 281),
    new Levels.LevelInfo(29, 46, new double[] { 0.4, 0.3, 0.3 }, 232, 258, 283),
    new Levels.LevelInfo(30, 47, new double[] { 0.4, 0.3, 0.3 }, 252, 281, 309),
    new Levels.LevelInfo(31, 48, new double[] { 0.4, 0.3, 0.3 }, 255, 284, 312),
    new Levels.LevelInfo(32, 49, new double[] { 0.4, 0.3, 0.3 }, 276, 307, 337),
    new Levels.LevelInfo(33, 50, new double[] { 0.4, 0.3, 0.3 }, 279, 310, 341),
    new Levels.LevelInfo(34, 51, new double[] { 0.4, 0.3, 0.3 }, 300, 334, 367),
    new Levels.LevelInfo(35, 52, new double[] { 0.4, 0.3, 0.3 }, 304, 338, 371),
    new Levels.LevelInfo(36, 53, new double[] { 0.4, 0.3, 0.3 }, 325, 362, 398)
  };
  public class LevelInfo {
    public int number;
    public float time, delay, load1, load2, load3, vsum;
    public float[] v;
    /// <summary>
    /// Converts the double arguments to float and adds each v value into vsum; {0.4, 0.3, 0.3} sums
    /// to 1 within float rounding. An empty v array leaves this.v null.
    /// </summary>
    public LevelInfo (int number, double time, double[] v, double load1, double load2, double load3) {
      this.number = number;
      this.time = (float) time;
      this.load1 = (float) load1;
      this.load2 = (float) load2;
      this.load3 = (float) load3;
      if (v.Length > 0) {
        this.v = new float[v.Length];
        for (int i = 0; i < v.Length; i++) {
          this.v[i] = (float) v[i];
          vsum += this.v[i];
        }
      }
    }
    /// <summary>
    /// Recomputes vsum, and if it is below 1, appends the missing share so the values sum to 1. For
    /// example, {0.5, 0.3} becomes {0.5, 0.3, 0.2}.
    /// </summary>
    public void SetVSum () {
      vsum = 0;
      for (int i = 0; i < v.Length; i++) vsum += v[i];
      if (vsum < 1) {
        float[] nv = new float[v.Length + 1];
        for (int i = 0; i < v.Length; i++) nv[i] = v[i];
        nv[v.Length] = 1 - vsum;
        v = nv;
        vsum = 1;
      }
    }
  }
  /// <summary>
  /// Returns null for an index outside the table; StartGame calls HasLevel before using this.
  /// </summary>
  public Levels.LevelInfo GetLevel (int i) {
    if ((i >= 0) && (i < level.Length)) return level[i];
    return null;
  }
  public int Count () {
    return level.Length;
  }
  public bool HasLevel (int i) {
    if ((i >= 0) && (i < level.Length)) return true;
    return false;
  }
}
