// The start: builds the scene, runs frames and feeds the host's input from standard input.
using System;
using System.Globalization;
using System.IO;
using AppodealAds.Unity.Api;
using Facebook.Unity;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// One command a line: event NAME | press X Y | drag VALUE | release | click NAME | type NAME TEXT... |
    /// wait SECONDS | frames N | fblogin USERID | reward on|off | internet on|off | pause on|off |
    /// state | quit. A few frames run after each command; the end of input quits too.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // The data path comes from UNITY_PERSISTENT_DATA_PATH when it is set and not empty;
            // otherwise it is a ".playerdata" folder under the working directory. It is set before
            // Scene.Build activates any object.
            string dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            Application.SetPersistentDataPath(string.IsNullOrEmpty(dataPath)
                ? Path.Combine(Directory.GetCurrentDirectory(), ".playerdata") : dataPath);

            // The single frame after Build runs Start on the freshly activated behaviours before
            // any command is read.
            Scene scene = Scene.Build();
            scene.Frames(1);
            string line;
            // The loop ends at end of input (ReadLine gives null) or on a line whose trimmed text
            // is exactly "quit". Both paths go on to the quit message.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Empty entries are dropped, so "press  1   2" gives three words. A blank line or
                // a line starting with "#" is skipped with no echo and no frames run.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                // Any exception a command throws is printed as an error and the loop goes on.
                // Examples are a FormatException from "press a b" or an IndexOutOfRangeException
                // from "press 1" with no Y.
                try
                {
                    string error = Run(scene, words);
                    if (error != null)
                    {
                        Console.WriteLine("error: " + error);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                // Three frames run after every echoed command, including failed ones, so the
                // command's effects show before the next line.
                scene.Frames(3);
            }
            EngineHost.SendApplicationQuit();
            return 0;
        }

        /// <summary>
        /// Runs one command; returns an error message, or null.
        /// </summary>
        private static string Run(Scene scene, string[] words)
        {
            // arg is null when the command has no argument. on is true only for exactly "on", so
            // "off", "ON" or a missing argument all count as off.
            string arg = words.Length > 1 ? words[1] : null;
            bool on = arg == "on";
            switch (words[0])
            {
                case "event":
                    scene.Raise(arg);
                    break;
                case "press":
                    // For example, "press 0 -1.5" presses at world point (0, -1.5).
                    scene.PressAt(new Vector2(Number(arg), Number(words[2])));
                    break;
                case "drag":
                    scene.DragNavBar(Number(arg));
                    break;
                case "release":
                    scene.Release();
                    break;
                case "click":
                    return scene.Click(arg) ? null : "no active button named " + arg;
                case "type":
                    // The text is every word after the name, rejoined with single spaces, so "type
                    // NameInput Ann   Lee" types "Ann Lee".
                    return scene.Type(arg, string.Join(" ", words, 2, words.Length - 2)) ? null : "no active input field named " + arg;
                case "wait":
                    scene.Wait(Number(arg));
                    break;
                case "frames":
                    scene.Frames(int.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "fblogin":
                    FB.StandInUserId = arg;
                    break;
                case "reward":
                    Appodeal.StandInRewardLoaded = on;
                    break;
                case "internet":
                    Application.SetInternetReachability(on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
                    break;
                case "pause":
                    EngineHost.SendApplicationPause(on);
                    break;
                case "state":
                    Console.WriteLine(scene.Describe());
                    break;
                default:
                    return "unknown command: " + string.Join(" ", words);
            }
            return null;
        }

        private static float Number(string word)
        {
            // The invariant culture reads "0.5" with a dot whatever the system locale is.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
