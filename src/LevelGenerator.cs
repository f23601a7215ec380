using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Generates the circles of a level, getting harder as it goes: shorter delays, faster falls and
/// higher hit points. The string form, one "time,speed,type,orbit,x,y,size" entry per circle
/// separated by ';', carries a level from the PvP master to the guest.
/// </summary>
public class LevelGenerator
{
    /// <summary>
    /// Hit points by circle type, from 1 to 50, so none is above the table's length
    /// (Circle.ChangeColor's range).
    /// </summary>
    public static readonly int[] CIRCLE_HP = Enumerable.Range(1, 50).ToArray();

    public LevelData levelData;

    public void GenerateLevelData(int count)
    {
        levelData = new LevelData();
        levelData.times = new float[count];
        levelData.speeds = new float[count];
        levelData.types = new int[count];
        levelData.dirs = new Dir[count];
        levelData.sizes = new float[count];

        for (int i = 0; i < count; i++)
        {
            // Difficulty reaches its top after 300 circles.
            float level = Mathf.Clamp01(i / 300f);
            levelData.times[i] = Mathf.Lerp(1.2f, 0.45f, level) + Random.Range(0f, 0.3f);
            levelData.speeds[i] = Mathf.Lerp(1.5f, 4f, level) + Random.Range(0f, 0.5f);
            int topType = Mathf.RoundToInt(level * (CIRCLE_HP.Length - 1));
            levelData.types[i] = Mathf.Clamp(topType - Random.Range(0, 6), 0, CIRCLE_HP.Length - 1);
            levelData.sizes[i] = Random.Range(0.8f, 1.3f);
            levelData.dirs[i] = RandomDir(level);
        }
    }

    private static Dir RandomDir(float level)
    {
        Dir dir = new Dir();
        int pick = Random.Range(0, 100);
        // Straight falls only at first; zigzags and diagonals come in as the level rises.
        if (pick < 100 - level * 60)
        {
            dir.o = Orbit.D;
            dir.x = Random.Range(0, 10);
        }
        else if (pick < 100 - level * 30)
        {
            dir.o = Random.Range(0, 2) == 0 ? Orbit.ZL : Orbit.ZR;
            dir.x = Random.Range(1, 9);
        }
        else if (Random.Range(0, 2) == 0)
        {
            // L falls toward the right, so it starts on the left.
            dir.o = Orbit.L;
            dir.x = Random.Range(0, 3);
        }
        else
        {
            dir.o = Orbit.R;
            dir.x = Random.Range(7, 10);
        }
        dir.y = -2;
        return dir;
    }

    public static string ToDataString(LevelData data)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < data.times.Length; i++)
        {
            if (i > 0)
            {
                builder.Append(';');
            }
            builder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}",
                data.times[i], data.speeds[i], data.types[i], data.dirs[i].o, data.dirs[i].x, data.dirs[i].y, data.sizes[i]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Fills levelData with the entries of data and returns it; empty data leaves it as it is.
    /// </summary>
    public static LevelData ParseData(string data, LevelData levelData)
    {
        if (string.IsNullOrEmpty(data))
        {
            return levelData;
        }
        string[] entries = data.Split(';');
        var times = new List<float>();
        var speeds = new List<float>();
        var types = new List<int>();
        var dirs = new List<Dir>();
        var sizes = new List<float>();
        foreach (string entry in entries)
        {
            string[] f = entry.Split(',');
            times.Add(float.Parse(f[0], CultureInfo.InvariantCulture));
            speeds.Add(float.Parse(f[1], CultureInfo.InvariantCulture));
            types.Add(int.Parse(f[2], CultureInfo.InvariantCulture));
            Dir dir = new Dir();
            dir.o = (Orbit)System.Enum.Parse(typeof(Orbit), f[3]);
            dir.x = float.Parse(f[4], CultureInfo.InvariantCulture);
            dir.y = float.Parse(f[5], CultureInfo.InvariantCulture);
            dirs.Add(dir);
            sizes.Add(float.Parse(f[6], CultureInfo.InvariantCulture));
        }
        levelData.times = times.ToArray();
        levelData.speeds = speeds.ToArray();
        levelData.types = types.ToArray();
        levelData.dirs = dirs.ToArray();
        levelData.sizes = sizes.ToArray();
        return levelData;
    }
}
