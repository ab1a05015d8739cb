using System;
using System.Collections.Generic;
using System.Text;
using ObmeRix.ProCamera;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObmeRix.Host
{
    // The start: does what Unity does for the game and no more. It calls the game's own start
    // (GameApp.Initialize: save data, assets, options), creates for each scene the root objects that the
    // scene holds (the prefabs listed in src/Resources/Scenes/<scene>.txt), steps the engine stand-in's
    // loop at 60 frames a second of game time, and plays a keyboard from the commands on standard input:
    //
    //   wait N         run N frames (1/60 s each)
    //   press KEY      KEY (a KeyCode name) down for one frame, then up (one more frame)
    //   hold KEY       KEY down until released
    //   release KEY    KEY up (one frame runs)
    //   screen         print the active scene, the opened dialog, the player's place, the camera's place,
    //                  each live character (place, health, buffs with their stacks), NPC and map object (a core
    //                  showcase: its core's type), the HUD's risk level (its lit icons),
    //                  and the text of each active Text/TMP (marked '<' when on a toggle that is on: a menu's cursor)
    //   quit           stop
    //
    // Blank lines and lines starting with '#' are skipped. At the end of input, or when the game quits
    // (Application.Quit), it exits with 0. Everything the game logs goes to the console; the host adds its
    // own lines: "> command" (the command read), "[Host] scene loaded: X", "[Event] X" (a milestone the
    // game announces: stage started, player spawned, the player's attack hitting at its combo order...) and
    // "[Screen] ..." (the screen command).
    public static class Program
    {
        // The scenes of the build, in order.
        static readonly string[] Scenes = { GameApp.SPLASH_SCENE_NAME, GameApp.TITLE_SCENE_NAME, GameApp.GAME_MAIN_SCENE_NAME };

        public static int Main(string[] args)
        {
            InstallScenes();
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Host] scene loaded: " + scene.name);

            TraceEvents();

            GameApp.Initialize();
            SceneManager.LoadScene(0);
            EngineLoop.Step();

            string line;
            int lineNumber = 0;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                lineNumber++;
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!Run(line, lineNumber)) break;
            }

            if (EngineLoop.QuitRequested) Console.WriteLine("[Host] the game quit");
            return 0;
        }

        // The scenes of the build, and their root objects built when each loads (tests use it too).
        public static void InstallScenes()
        {
            EngineLoop.BuildScenes.Clear();
            EngineLoop.BuildScenes.AddRange(Scenes);
            EngineLoop.SceneLoading -= CreateSceneObjects;
            EngineLoop.SceneLoading += CreateSceneObjects;
        }

        // Runs one command; false to stop.
        static bool Run(string line, int lineNumber)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0].ToLowerInvariant();
            string argument = words.Length > 1 ? words[1] : null;
            switch (command)
            {
                case "quit":
                    return false;
                case "wait":
                    int frames;
                    if (argument == null || !int.TryParse(argument, out frames) || frames < 0)
                    {
                        Console.WriteLine("[Host] line " + lineNumber + ": wait takes a number of frames");
                        return true;
                    }
                    Step(frames);
                    return true;
                case "press":
                case "hold":
                case "release":
                    KeyCode key;
                    if (argument == null || !Enum.TryParse(argument, true, out key))
                    {
                        Console.WriteLine("[Host] line " + lineNumber + ": unknown key '" + argument + "' (a KeyCode name, e.g. Z, Return, UpArrow)");
                        return true;
                    }
                    if (command == "press")
                    {
                        Input.SetKey(key, true);
                        Step(1);
                        Input.SetKey(key, false);
                        Step(1);
                    }
                    else if (command == "hold")
                    {
                        Input.SetKey(key, true);
                        Step(1);
                    }
                    else
                    {
                        Input.SetKey(key, false);
                        Step(1);
                    }
                    return true;
                case "screen":
                    PrintScreen();
                    return true;
                default:
                    Console.WriteLine("[Host] line " + lineNumber + ": unknown command '" + words[0] + "' (wait N, press KEY, hold KEY, release KEY, screen, quit)");
                    return true;
            }
        }

        static void Step(int frames)
        {
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Step();
            }
        }

        // Unity builds a scene's objects when it loads it; scenes are not written here, so the host
        // instantiates the scene's root objects, the prefabs listed (one Resources path a line, in the
        // order Unity would wake them) in Resources/Scenes/<scene>.txt.
        static void CreateSceneObjects(Scene scene)
        {
            TextAsset list = Resources.Load<TextAsset>("Scenes/" + scene.name);
            if (list == null)
            {
                Console.WriteLine("[Host] scene '" + scene.name + "' has no list of root objects (Resources/Scenes/" + scene.name + ".txt)");
                return;
            }
            foreach (string entry in list.text.Split('\n'))
            {
                string path = entry.Trim();
                if (path.Length == 0 || path.StartsWith("#")) continue;
                GameObject prefab = Resources.Load<GameObject>(path);
                if (prefab == null)
                {
                    Console.WriteLine("[Host] scene '" + scene.name + "': no prefab at Resources/" + path);
                    continue;
                }
                GameObject root = UnityEngine.Object.Instantiate(prefab);
                root.name = prefab.name;
            }
        }

        // The milestones of a run, as the game announces them (GlobalEvent), printed as they happen.
        static readonly GlobalEventType[] TracedEvents =
        {
            GlobalEventType.GAME_STARTED, GlobalEventType.STAGE_STARTED, GlobalEventType.STAGE_FIRST_STARTED,
            GlobalEventType.STAGE_ENDED, GlobalEventType.BATTLE_STARTED, GlobalEventType.BATTLE_ENDED,
            GlobalEventType.PLAYER_CHARACTER_SPAWNED, GlobalEventType.PLAYER_CHARACTER_DIED,
        };

        static void TraceEvents()
        {
            foreach (GlobalEventType type in TracedEvents)
            {
                GlobalEventType traced = type;
                GlobalEvent.Register(traced, () => PrintEvent(traced));
            }
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_EVENT, order => Console.WriteLine("[Event] PLAYER_CHARACTER_ATTACK_ANIMATION_EVENT order " + order));
        }

        static void PrintEvent(GlobalEventType type)
        {
            string detail = "";
            if (type == GlobalEventType.PLAYER_CHARACTER_SPAWNED && CharacterManager.playerCharacter != null)
            {
                PlayerCharacter player = CharacterManager.playerCharacter;
                detail = " " + player.name + " at " + player.transform.position;
            }
            else if (GameApp.data != null && (type == GlobalEventType.STAGE_STARTED || type == GlobalEventType.STAGE_ENDED))
            {
                detail = " " + GameApp.data.stage.CurrentStageName;
            }
            Console.WriteLine("[Event] " + type + detail);
        }

        static void PrintScreen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[Screen] scene: " + SceneManager.GetActiveScene().name + ", frame " + Time.frameCount + ", time " + Time.time.ToString("0.00") + " s");
            DialogManager dialogs = UnityEngine.Object.FindObjectOfType<DialogManager>();
            XDialog opened = dialogs != null ? dialogs.OpenedDialog : null;
            sb.AppendLine("[Screen] dialog: " + (opened != null ? opened.DialogName.ToString() : "none"));
            PlayerCharacter player = CharacterManager.playerCharacter;
            if (player != null) sb.AppendLine("[Screen] player: " + player.name + " at " + player.transform.position);
            if (XMainCamera.Instance != null) sb.AppendLine("[Screen] camera: at " + XMainCamera.Instance.transform.position);
            foreach (Character character in UnityEngine.Object.FindObjectsOfType<Character>())
            {
                if (character.IsDespawned) continue;
                string health = character.MyVital != null ? ", health " + character.MyVital.CurrentHealth + "/" + character.MyVital.MaxHealth : "";
                List<string> buffs = new List<string>();
                if (character.buffSystem != null) foreach (BuffEntity buff in character.buffSystem.Entities.Values) buffs.Add(buff.BuffName + " x" + buff.Level);
                sb.AppendLine("[Screen] character: " + character.name + " at " + character.transform.position + health + (buffs.Count > 0 ? ", buffs " + string.Join(" ", buffs) : ""));
            }
            foreach (NPC npc in UnityEngine.Object.FindObjectsOfType<NPC>()) sb.AppendLine("[Screen] npc: " + npc.name + " at " + npc.transform.position);
            foreach (MapObject mapObject in UnityEngine.Object.FindObjectsOfType<MapObject>())
            {
                // A core showcase shows the type of the core it offers (its light's colour, the core's animation).
                CoreShowcase showcase = mapObject as CoreShowcase;
                string core = showcase != null && showcase.CoreType != CoreTypes.None ? ", core " + showcase.CoreType : "";
                sb.AppendLine("[Screen] map object: " + mapObject.name + " at " + mapObject.transform.position + core);
            }
            // The HUD's risk level is drawn, not written: its icons that show the active (or locked) sprite.
            foreach (UIDangerLevelIconGroup risk in UnityEngine.Object.FindObjectsOfType<UIDangerLevelIconGroup>())
            {
                int level = 0;
                foreach (UIDangerLevelIcon icon in risk.Icons) if (icon.ActivedIconImage.Image.sprite == icon.ActiveIconSprite || icon.ActivedIconImage.Image.sprite == icon.LockedIconSprite) level++;
                sb.AppendLine("[Screen] HUD risk level: " + level + " of " + risk.Icons.Length + " icons lit");
            }
            List<string> texts = new List<string>();
            foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            {
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) texts.Add(PathOf(text.transform) + ": " + text.text + Selected(text.transform));
            }
            foreach (TMPro.TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
            {
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) texts.Add(PathOf(text.transform) + ": " + text.text + Selected(text.transform));
            }
            foreach (string text in texts) sb.AppendLine("[Screen]   " + text.Replace("\n", " / "));
            Console.Write(sb.ToString());
        }

        // A text on a toggle that is on (the menu's cursor) is marked.
        static string Selected(Transform t)
        {
            UnityEngine.UI.Toggle toggle = t.GetComponentInParent<UnityEngine.UI.Toggle>();
            return toggle != null && toggle.isOn ? "  <" : "";
        }

        static string PathOf(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
            return path;
        }
    }
}
