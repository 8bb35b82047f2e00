// The start: the Unity player's part, headless. Loads the first scene (Resources/Scenes/Main.scene.json), then takes a
// user's actions from standard input, one a line, and after each runs frames until it has settled (see DESIGN.md).
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            HeadlessPlayer.Start(new[] { typeof(Debuger).Assembly }, "Main");
            UserActions.Settle();
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                string output;
                bool go = UserActions.Execute(line, out output);
                Console.Out.Write(output);
                if (!go) break;
            }
            return 0;
        }
    }
}
