using System;
using System.IO;
using Host;
using UnityEngine;

// Starts the game as the host does, in a data folder of its own, and plays typed commands.
static class TestGame
{
    public static void Start()
    {
        PlayerLoop.Reset();
        // A new folder per run keeps saved data from earlier tests out. It must be set before
        // Program.Start reads it.
        Environment.SetEnvironmentVariable("BALAO_DATA", Path.Combine(Path.GetTempPath(), "balao-tests-" + Guid.NewGuid()));
        Program.Start();
        Play("wait 1");
    }

    public static string Play(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
            Program.Run(command, output);
        return output.ToString();
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
