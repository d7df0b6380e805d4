// The start: plays the Unity host's part. It builds the scene that the scripts' fields expect and
// plays frames in real time with the keys pressed on the console.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using ArrowType = Controller.ArrowType;

public static class Program
{
    static Transform Shown(string name, bool shown)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(shown);
        return obj.transform;
    }

    /// <summary>
    /// A fresh start of the game: the men, the texts and screens, and the arrow prefabs in Resources.
    /// </summary>
    public static (Controller, Controller2) NewScene()
    {
        Engine.NewScene();
        Controller.failCount = 0;

        GameObject man = new GameObject("man");
        man.transform.position = new Vector3(0.5f, 0, 0);
        Controller controller = man.AddComponent<Controller>();
        controller.anim = man.AddComponent<Animator>();

        GameObject man2 = new GameObject("man2");
        man2.transform.position = new Vector3(-0.5f, 0, 0);
        Controller2 controller2 = man2.AddComponent<Controller2>();
        controller2.anim2 = man2.AddComponent<Animator>();

        controller.menu = controller2.menu2 = Shown("menu", true);
        controller.text_0 = Shown("text_0", true);
        controller.text_1 = Shown("text_1", true);
        controller.text_2 = Shown("text_2", false);
        controller.text_4 = Shown("text_4", false);
        controller.fake_winScreen = Shown("fake_winScreen", false);
        controller2.realWinScreen2 = Shown("realWinScreen2", false);

        for (ArrowType type = ArrowType.arrowDown_Prefab; type <= ArrowType.arrowLeft_Prefab; type++)
        {
            GameObject prefab = new GameObject(type.ToString());
            prefab.AddComponent<ArrowController>().arrowType = type;
            // The arrow is in its target from half a second after it appears to one second after.
            prefab.AddComponent<Animator>().events = new[]
            {
                new AnimationEvent { time = 0.5f, functionName = "SetCorrectTiming", intParameter = 1 },
                new AnimationEvent { time = 1, functionName = "SetCorrectTiming", intParameter = 0 }
            };
            Resources.Add(prefab);
            controller.arrowTest.Add(type);
        }
        controller.arrowSequence01.AddRange(new[] { ArrowType.arrowDown_Prefab, ArrowType.arrowUp_Prefab,
            ArrowType.arrowRight_Prefab, ArrowType.arrowLeft_Prefab, ArrowType.arrowDown_Prefab });
        return (controller, controller2);
    }

    static void Main()
    {
        Console.WriteLine("Enter starts, the arrow keys hit the arrows, Space spawns one; Ctrl+C quits.");
        NewScene();
        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            Thread.Sleep(20);
            List<KeyCode> keys = new List<KeyCode>();
            while (Console.KeyAvailable)
            {
                keys.Add(Console.ReadKey(true).Key switch
                {
                    ConsoleKey.Enter => KeyCode.Return,
                    ConsoleKey.Spacebar => KeyCode.Space,
                    ConsoleKey key => Enum.TryParse(key.ToString(), out KeyCode code) ? code : KeyCode.None
                });
            }
            Engine.Frame((float)clock.Elapsed.TotalSeconds, keys.ToArray());
            clock.Restart();
        }
    }
}
