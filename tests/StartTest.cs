using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the start as the program does: its scenes, its input lines, what it prints.
public abstract class StartTest
{
    readonly StringWriter output = new StringWriter();

    protected StartTest()
    {
        GameManager.currentLevel = 0;
        GameManager.currentRound = 0;
        Time.timeScale = 1f;
        Application.quitRequested = false;
        System.Console.SetOut(output);
        Program.Start();
    }

    protected string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Program.Run(line);
        }
        return output.ToString();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static string Text(string name) => Object.FindObjectsOfType<TextMeshProUGUI>().FirstOrDefault(t => t.name == name)?.text;

    // Setup and the hiding phase cut short, so that a round ends by time in a few frames.
    protected static void ShortRound()
    {
        GameManager.Instance.Phase1Time = 0.1f;
        GameManager.Instance.Phase2Time = 0.5f;
    }
}
