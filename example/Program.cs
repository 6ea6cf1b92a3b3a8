// Starts the game as the engine would, on its first scene, and turns typed commands, one a line,
// into the player's input: wait SECONDS, tap X Y, goto X Y Z, look X Y Z, take, use, throw,
// sound, play, quit.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Start");
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            Vector3 Point() => new Vector3(Number(1), Number(2), Number(3));
            Transform player = GameObject.Find("Character")?.transform;
            Transform camera = player?.Find("Camera");
            MenuController menu = GameObject.Find("Menu")?.GetComponent<MenuController>();
            try
            {
                switch (words[0])
                {
                    case "wait": Host.Run(Number(1)); continue;
                    case "tap": Host.Tap(Number(1), Number(2)); break;
                    case "goto": player.position = Point(); break;
                    case "look": camera.rotation = Quaternion.LookRotation(Point() - camera.position); break;
                    case "take": camera.GetComponent<TakeSensor>().Take(); break;
                    case "use": camera.GetComponent<UseSensor>().Use(); break;
                    case "throw": camera.GetComponent<TakeSensor>().Throw(); break;
                    case "sound": menu.OnSoundClick(GameObject.Find("SoundButton").GetComponent<Button>()); break;
                    case "play": menu.NewGame(2); break;
                    case "quit": return;
                    default: Console.WriteLine("unknown command: " + line); continue;
                }
            }
            catch (NullReferenceException)
            {
                Console.WriteLine("not in this scene: " + line);
            }
            Host.Frame();
        }
    }
}
