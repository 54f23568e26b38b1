/*
 * Hooks Unity's log callback while enabled and stores each distinct message in a dictionary,
 * counting repeats and raising flags when an error, exception or warning arrives. OnGUI would draw
 * stored errors in red at the top left and warnings in yellow at the top right over a grey
 * half-transparent texture, only in debug builds. The disableErrorManager flag is set to true
 * before the check, so the overlay is not drawn at present. OnEnable and OnDisable pair the
 * subscription and the texture's creation and destruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class ErrorManager : GameSingleton<ErrorManager> {
    private Rect rect;
    private Texture2D warnBackground;

    private bool hasError;
    private bool hasWarn;

    /// <summary>
    /// The key is message plus stack trace plus type, so identical logs merge into one entry whose
    /// count grows.
    /// </summary>
    private Dictionary<string, Log> logs = new Dictionary<string, Log>();

    void OnEnable() {
        Application.logMessageReceived += HandleLog;

        // Grey at half alpha, half the screen width by the full height, plus a one-pixel black
        // border on every side, so the texture is (width/2 + 2) by (height + 2). Screen size is
        // read only here.
        warnBackground = MakeTex(Screen.width / 2, Screen.height, new Color(0.5f, 0.5f, 0.5f, 0.5f), new RectOffset(1, 1, 1, 1), Color.black);

        rect = new Rect(0, 0, Screen.width, Screen.height);
    }

    void OnDisable() {
        Application.logMessageReceived -= HandleLog;
        Destroy(warnBackground);
    }

    void HandleLog(string logString, string stackTrace, LogType type) {
        // For example, "Hit" with trace "t" and type Warning gives the key "HittWarning".
        string key = logString + stackTrace + type;

        if (logs.ContainsKey(key)) {
            logs[key].count++;
        }
        else {
            logs.Add(key, new Log(logString, stackTrace, type));
        }

        // Only errors, exceptions and warnings raise a flag; asserts and plain logs are stored but
        // skipped by GetErrors and GetWarns. The flags are never cleared.
        switch (type) {
            case LogType.Error:
            case LogType.Exception:
                hasError = true;
                break;
            case LogType.Assert:
                break;
            case LogType.Warning:
                hasWarn = true;
                break;
            case LogType.Log:
                break;
        }
    }

    public void OnGUI() {
        bool disableErrorManager = false;

        // Hide debug Info
        disableErrorManager = true;

        if (!disableErrorManager) {
            if (!Debug.isDebugBuild) {
                return;
            }

            if (hasError) {
                DisplayErrors();
            }

            if (hasWarn) {
                DisplayWarnings();
            }
        }
    }

    private void DisplayErrors() {
        int screenHeight = Screen.height;

        var style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        style.normal.textColor = Color.red;
        // Integer math makes the font 2% of the screen height, e.g. 1080 gives 21.
        style.fontSize = screenHeight * 2 / 100;
        style.fontStyle = FontStyle.Bold;

        GUI.Label(rect, GetErrors(), style);
    }

    private void DisplayWarnings() {
        int screenHeight = Screen.height;

        var style = new GUIStyle();
        style.alignment = TextAnchor.UpperRight;
        style.normal.textColor = Color.yellow;
        style.normal.background = warnBackground;
        style.fontSize = screenHeight * 2 / 100;
        style.fontStyle = FontStyle.Bold;
        GUI.Label(rect, GetWarns(), style);
    }

    /// <summary>
    /// Rebuilt from every stored log on each call; each entry is the message, its count in
    /// parentheses, a newline, a tab and the stack trace.
    /// </summary>
    string GetErrors() {
        string text = string.Empty;

        foreach (Log log in logs.Values) {
            if (log.type == LogType.Exception || log.type == LogType.Error) {
                text += log.logString + " (" + log.count + ")\n\t" + log.stackTrace;
            }
        }

        return text;
    }

    string GetWarns() {
        string text = string.Empty;

        foreach (Log log in logs.Values) {
            if (log.type == LogType.Warning) {
                text += log.logString + " (" + log.count + ")\n\t" + log.stackTrace;
            }
        }

        return text;
    }

    /// <summary>
    /// Fills pixels row by row from the bottom, the order SetPixels expects. Example: width 3,
    /// height 2, border 1 widens to 5, so there are 20 pixels; indices 0 to 4 form the bottom
    /// border, 15 and up the top, and columns 0 and 4 the sides, leaving a 3 by 2 interior.
    /// </summary>
    private Texture2D MakeTex(int width, int height, Color textureColor, RectOffset border, Color bordercolor) {
        int innerWidth = width;

        width += border.left;
        width += border.right;

        Color[] pix = new Color[width * (height + border.top + border.bottom)];

        for (int i = 0; i < pix.Length; ++i) {
            if (i < (border.bottom * width)) {
                pix[i] = bordercolor;
            }
            else if (i >= ((border.bottom * width) + (height * width))) {
                pix[i] = bordercolor;
            }
            else if ((i % width) < border.left) {
                pix[i] = bordercolor;
            }
            else if ((i % width) >= (border.left + innerWidth)) {
                pix[i] = bordercolor;
            }
            else {
                pix[i] = textureColor;
            }
        }

        // The height includes both borders so it matches the pixel array length.
        Texture2D result = new Texture2D(width, height + border.top + border.bottom);
        result.SetPixels(pix);
        result.Apply();

        return result;
    }

    /// <summary>
    /// One stored log entry; count starts at 1 and HandleLog increments it on each repeat.
    /// </summary>
    private class Log {
        public string logString;

        public string stackTrace;

        public LogType type;

        public int count;

        public Log(string logString, string stackTrace, LogType type) {
            this.logString = logString;
            this.stackTrace = stackTrace;
            this.type = type;
            this.count = 1;
        }
    }
}
