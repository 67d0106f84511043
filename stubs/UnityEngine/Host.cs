// The host's part of the Unity stand-in: the program's Main creates the GameObject that carries
// the game's start class, GameManager, and runs the player loop until Application.Quit
// (or, with "--frames N", for N frames, as a batch-mode host does), then delivers OnApplicationQuit
// and writes PlayerPrefs.
namespace UnityEngine
{
    public static class Host
    {
        public static GameObject Boot()
        {
            var go = new GameObject("GameManager");
            go.AddComponent<GameManager>();
            return go;
        }

        public static int Main(string[] args)
        {
            Boot();
            int frames = System.Array.IndexOf(args, "--frames") is int i && i >= 0 ? int.Parse(args[i + 1]) : -1;
            if (frames < 0) PlayerLoop.Run();
            else for (int f = 0; f < frames && !Application.isQuitting; f++) { PlayerLoop.RunFrame(); System.Threading.Thread.Sleep(16); }
            PlayerLoop.Quit();
            PlayerPrefs.Save();
            return 0;
        }
    }
}
