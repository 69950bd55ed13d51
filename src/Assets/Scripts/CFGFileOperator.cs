/*
 * Loads a key=value settings file that sits beside the application data folder into static fields,
 * and writes those fields back when saveSettings is called. Start picks the file and backup paths
 * for the platform and reads the file, or rebuilds it from the backup when it is missing or lacks
 * the version marker. Lines before the first line starting with PITCH_DOWN are split into
 * settingsDict, and that line and everything after it are kept verbatim in cfgFileLines.
 * initializeUIVariables copies the values into the statics; saveSettings copies them back and
 * rewrites the whole file, so Start must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using System.Globalization;

public class CFGFileOperator : MonoBehaviour
{
    /// <summary>
    /// Static so other scripts can read and change them without a reference to this component;
    /// initializeUIVariables fills them and saveSettings reads them.
    /// </summary>
    public static string terrainDetail;
    public static bool sm3Terrain, terrainScatters, fallbackPartShader, fullScreen, normalizerOnOff;
    public static float scatterDensity, renderQ, textureQ, antialias, vsync, fpsLimit;
    public static float shipVol, ambienceVol, uiVol, musicVol, voicesVol;
    public static string resolution;
    public static float aeroFXQ;
    public static float normalizerThreshold, normalizerResponsiveness;

    /// <summary>
    /// After parsing, holds only the part of the file that begins at the PITCH_DOWN line;
    /// writeSettingsFile appends it unchanged after the dictionary entries.
    /// </summary>
    private List<string> cfgFileLines;
    /// <summary>
    /// Keys keep the space before '=' and values keep the text after it, so "QUALITY_PRESET = 2"
    /// becomes key "QUALITY_PRESET " and value " 2"; every lookup below therefore uses a trailing
    /// space.
    /// </summary>
    private Dictionary<string, string> settingsDict;
    private string settingsPath, bakPath;
    // Use this for initialization
    void Start()
    {
        settingsDict = new Dictionary<string, string>();
        // On macOS the data folder lies inside the app bundle's Contents folder, so two levels up
        // reaches the folder that holds the bundle.
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            settingsPath = Path.Combine(Application.dataPath, "../../settings.cfg");
        }
        else
        {
            settingsPath = Path.Combine(Application.dataPath, "../settings.cfg");
        }

        // In the editor the backup lives in a Settings_Data folder beside the project's Assets; in
        // builds it sits inside the data folder itself.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            bakPath = Path.Combine(Application.dataPath, "../Settings_Data/settings.cfg.bak");
        }
        else
        {
            bakPath = Path.Combine(Application.dataPath, "settings.cfg.bak");
        }
        if (File.Exists(settingsPath))
        {
            cfgFileLines = File.ReadAllLines(settingsPath).ToList();
            // checkSettingsFile reads cfgFileLines, so the file must be loaded first.
            bool isCompatible = checkSettingsFile();
            //an incompatible file must not overwrite the backup it can be rebuilt from
            if (isCompatible || !File.Exists(bakPath))
            {
                try
                {
                    // The third argument lets the copy replace an existing backup.
                    File.Copy(settingsPath, bakPath, true);
                    Debug.Log("Backup file overwritten");
                }
                catch (IOException e)
                {
                    Debug.Log("Could not overwrite backup file, reason " + e.Message);
                }
            }
            // settingsDict is still empty here, so createSettingsFile can fill it from the backup
            // without duplicate keys.
            if (!isCompatible)
            {
                createSettingsFile();
                initializeUIVariables();
                return;
            }
            // lim counts every line visited, including the PITCH_DOWN line that ends the loop.
            int lim = 0;
            foreach (string line in cfgFileLines)
            {
                lim++;
                if (line.StartsWith("PITCH_DOWN"))
                {
                    break;
                }
                if (line.StartsWith("//"))
                    continue;
                if (line == string.Empty)
                    continue;
                string key, val;
                int spindex = line.IndexOf("=");
                // A line with no '=' or with '=' as its first character is skipped; a key seen
                // twice makes Add throw ArgumentException.
                if (spindex > 0)
                {
                    key = line.Substring(0, spindex);
                    val = line.Substring(spindex + 1, line.Length - (spindex + 1));
                    settingsDict.Add(key, val);
                }
            }
            // Removes lim - 1 lines, which keeps the PITCH_DOWN line: for header, blank, "A=1",
            // PITCH_DOWN, lim is 4 and three lines go. With no PITCH_DOWN line, only the last line
            // remains.
            cfgFileLines.RemoveRange(0, lim - 1);
        }
        else
        {
            createSettingsFile();
        }
        initializeUIVariables();
    }

    /// <summary>
    /// Rebuilds the live file from the backup using the same parsing as Start; File.ReadAllLines
    /// throws if the backup does not exist. If the backup lacks the version marker, it returns with
    /// the backup's lines loaded and the dictionary empty, and nothing is written.
    /// </summary>
    private void createSettingsFile()
    {
        cfgFileLines = File.ReadAllLines(bakPath).ToList();
        if (!checkSettingsFile())
        {
            Debug.Log("Incompatible backup file");
            return;
        }
        int lim = 0;
        foreach (string line in cfgFileLines)
        {
            lim++;
            if (line.StartsWith("PITCH_DOWN"))
            {
                break;
            }
            if (line.StartsWith("//"))
                continue;
            if (line == string.Empty)
                continue;
            string key, val;
            int spindex = line.IndexOf("=");
            if (spindex > 0)
            {
                key = line.Substring(0, spindex);
                val = line.Substring(spindex + 1, line.Length - (spindex + 1));
                settingsDict.Add(key, val);
            }
        }
        cfgFileLines.RemoveRange(0, lim - 1);
        writeSettingsFile();
    }

    /// <summary>
    /// The output is a header, a blank line, one "key=value" line per dictionary entry, then the
    /// retained tail. For 20 entries and 5 tail lines, the array holds 27 lines.
    /// </summary>
    private void writeSettingsFile()
    {
        string[] outArray = new string[cfgFileLines.Count + settingsDict.Count + 2]; //add more space for the settings file header and the blank line after it
        outArray[0] = "// KSP Game Settings";
        outArray[1] = string.Empty;
        int i = 2;
        foreach (KeyValuePair<string, string> pair in settingsDict)
        {
            outArray[i] = pair.Key + "=" + pair.Value;
            i++;
        }
        foreach (string fline in cfgFileLines)
        {
            outArray[i] = fline;
            i++;
        }
        File.WriteAllLines(settingsPath, outArray);
    }

    /// <summary>
    /// Copies the static fields into settingsDict and then rewrites the file; keys absent from the
    /// loaded file are not added.
    /// </summary>
    public void saveSettings()
    {
        int ind = cfgFileLines.IndexOf("TERRAIN");
        ind += 2;
        // Everything after '=' is written back as it was read, so "\tpreset = High" reads as "
        // High" and is written again unchanged.
        cfgFileLines[ind] = "\tpreset =" + terrainDetail;
        Debug.Log("Terrain detail now: " + cfgFileLines[ind]);
        if (settingsDict.ContainsKey("PLANET_FORCE_SHADER_MODEL_2_0 "))
        {
            // The file stores whether shader model 2.0 is forced, so it holds the inverse of
            // sm3Terrain.
            settingsDict["PLANET_FORCE_SHADER_MODEL_2_0 "] = (!sm3Terrain).ToString();
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER "))
        {
            settingsDict["PLANET_SCATTER "] = terrainScatters.ToString();
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER_FACTOR "))
        {
            // Invariant culture keeps '.' as the decimal separator whatever the user's locale,
            // matching float.Parse when the file is read; "0.0" rounds to one decimal, so 1.46 is
            // stored as "1.5".
            settingsDict["PLANET_SCATTER_FACTOR "] = scatterDensity.ToString("0.0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("QUALITY_PRESET "))
        {
            // "0" rounds to a whole number, so 2.6 is stored as "3".
            settingsDict["QUALITY_PRESET "] = renderQ.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("TEXTURE_QUALITY "))
        {
            settingsDict["TEXTURE_QUALITY "] = textureQ.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FALLBACK_PART_SHADERS "))
        {
            settingsDict["FALLBACK_PART_SHADERS "] = fallbackPartShader.ToString();
        }
        if (settingsDict.ContainsKey("AERO_FX_QUALITY "))
        {
            settingsDict["AERO_FX_QUALITY "] = aeroFXQ.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SCREEN_RESOLUTION_WIDTH ") && settingsDict.ContainsKey("SCREEN_RESOLUTION_HEIGHT "))
        {
            // Splits at the first 'x': "1920x1080" gives width "1920" and height "1080". A string
            // without 'x' makes Substring throw.
            settingsDict["SCREEN_RESOLUTION_WIDTH "] = resolution.Substring(0, resolution.IndexOf("x"));
            settingsDict["SCREEN_RESOLUTION_HEIGHT "] = resolution.Substring((resolution.IndexOf("x") + 1), (resolution.Length - resolution.IndexOf("x") - 1));
        }
        if (settingsDict.ContainsKey("FULLSCREEN "))
        {
            settingsDict["FULLSCREEN "] = fullScreen.ToString();
        }
        if (settingsDict.ContainsKey("ANTI_ALIASING "))
        {
            settingsDict["ANTI_ALIASING "] = antialias.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SYNC_VBL "))
        {
            settingsDict["SYNC_VBL "] = vsync.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FRAMERATE_LIMIT "))
        {
            settingsDict["FRAMERATE_LIMIT "] = fpsLimit.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SHIP_VOLUME "))
        {
            // Volumes use default formatting with no fixed decimals, so no rounding is applied.
            settingsDict["SHIP_VOLUME "] = shipVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("AMBIENCE_VOLUME "))
        {
            settingsDict["AMBIENCE_VOLUME "] = ambienceVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("MUSIC_VOLUME "))
        {
            settingsDict["MUSIC_VOLUME "] = musicVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("UI_VOLUME "))
        {
            settingsDict["UI_VOLUME "] = uiVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("VOICE_VOLUME "))
        {
            settingsDict["VOICE_VOLUME "] = voicesVol.ToString(CultureInfo.InvariantCulture);
        }

        if (settingsDict.ContainsKey("SOUND_NORMALIZER_ENABLED "))
        {
            settingsDict["SOUND_NORMALIZER_ENABLED "] = normalizerOnOff.ToString();
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_THRESHOLD "))
        {
            settingsDict["SOUND_NORMALIZER_THRESHOLD "] = normalizerThreshold.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_RESPONSIVENESS "))
        {
            settingsDict["SOUND_NORMALIZER_RESPONSIVENESS "] = normalizerResponsiveness.ToString(CultureInfo.InvariantCulture);
        }
        writeSettingsFile();
    }

    /// <summary>
    /// Fills the statics from the file; a key missing from the file leaves its static at its
    /// previous value.
    /// </summary>
    private void initializeUIVariables()
    {
        int ind = cfgFileLines.IndexOf("TERRAIN");
        ind += 2;
        // Takes all text after the first '=' on the preset line.
        terrainDetail = cfgFileLines[ind].Substring(cfgFileLines[ind].IndexOf('=') + 1, cfgFileLines[ind].Length - cfgFileLines[ind].IndexOf('=') - 1);
        if (settingsDict.ContainsKey("PLANET_FORCE_SHADER_MODEL_2_0 "))
        {
            // Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException
            // on other text.
            sm3Terrain = Convert.ToBoolean(settingsDict["PLANET_FORCE_SHADER_MODEL_2_0 "]);

            // Inverted because the file stores the force-2.0 flag; see saveSettings.
            sm3Terrain = !sm3Terrain;
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER "))
        {
            terrainScatters = Convert.ToBoolean(settingsDict["PLANET_SCATTER "]);
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER_FACTOR "))
        {
            scatterDensity = float.Parse(settingsDict["PLANET_SCATTER_FACTOR "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("QUALITY_PRESET "))
        {
            renderQ = float.Parse(settingsDict["QUALITY_PRESET "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("TEXTURE_QUALITY "))
        {
            textureQ = float.Parse(settingsDict["TEXTURE_QUALITY "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FALLBACK_PART_SHADERS "))
        {
            fallbackPartShader = Convert.ToBoolean(settingsDict["FALLBACK_PART_SHADERS "]);
        }
        if (settingsDict.ContainsKey("AERO_FX_QUALITY "))
        {
            aeroFXQ = float.Parse(settingsDict["AERO_FX_QUALITY "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SCREEN_RESOLUTION_WIDTH ") && settingsDict.ContainsKey("SCREEN_RESOLUTION_HEIGHT "))
        {
            // Trimmed because values keep the space after '=': " 1920" and " 1080" become
            // "1920x1080", the form saveSettings splits.
            resolution = settingsDict["SCREEN_RESOLUTION_WIDTH "].Trim() + "x" + settingsDict["SCREEN_RESOLUTION_HEIGHT "].Trim();
        }
        if (settingsDict.ContainsKey("FULLSCREEN "))
        {
            fullScreen = Convert.ToBoolean(settingsDict["FULLSCREEN "]);
        }
        if (settingsDict.ContainsKey("ANTI_ALIASING "))
        {
            antialias = float.Parse(settingsDict["ANTI_ALIASING "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SYNC_VBL "))
        {
            vsync = float.Parse(settingsDict["SYNC_VBL "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FRAMERATE_LIMIT "))
        {
            fpsLimit = float.Parse(settingsDict["FRAMERATE_LIMIT "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SHIP_VOLUME "))
        {
            shipVol = float.Parse(settingsDict["SHIP_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("AMBIENCE_VOLUME "))
        {
            ambienceVol = float.Parse(settingsDict["AMBIENCE_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("MUSIC_VOLUME "))
        {
            musicVol = float.Parse(settingsDict["MUSIC_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("UI_VOLUME "))
        {
            uiVol = float.Parse(settingsDict["UI_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("VOICE_VOLUME "))
        {
            voicesVol = float.Parse(settingsDict["VOICE_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_ENABLED "))
        {
            normalizerOnOff = Convert.ToBoolean(settingsDict["SOUND_NORMALIZER_ENABLED "]);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_THRESHOLD "))
        {
            normalizerThreshold = float.Parse(settingsDict["SOUND_NORMALIZER_THRESHOLD "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_RESPONSIVENESS "))
        {
            normalizerResponsiveness = float.Parse(settingsDict["SOUND_NORMALIZER_RESPONSIVENESS "], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Compatible only if one of the first 20 lines contains the exact marker text; a file marked
    /// "1.0.1", or one with the marker further down, is rejected. An empty list returns false.
    /// </summary>
    public bool checkSettingsFile()
    {
        for (int i = 0; i < 20 && i < cfgFileLines.Count; i++)
        {
            if (cfgFileLines[i].Contains("SETTINGS_FILE_VERSION = 1.0.0"))
            {
                return true;
            }
        }
        return false;
    }
}
