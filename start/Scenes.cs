using UnityEngine;

namespace Start
{
    // The scenes the code loads by name, each built as its scene file would hold it.
    public static class Scenes
    {
        public static void Register()
        {
            EngineLoop.Scenes["Main Menu"] = BuildMainMenu;
            EngineLoop.Scenes["Game"] = BuildGame;
        }

        public static void BuildMainMenu()
        {
        }

        public static void BuildGame()
        {
        }
    }
}
