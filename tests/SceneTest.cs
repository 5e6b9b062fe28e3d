using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene in a data folder of its own and drives it as a user would.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "tables-tests", Guid.NewGuid().ToString());
    protected Host host;

    protected SceneTest()
    {
        host = new Host(data);
    }

    public void Dispose()
    {
        host.Dispose();
        Directory.Delete(data, true);
    }

    protected static App App => App.instance;

    protected string Run(string command) => host.Run(command);

    protected static int RightAnswer() => App.GetMode() == Mode.DIVISION ? App.GetFirstFactor() : App.GetProduct();

    /// <summary>Taps an answer button that is right, or wrong.</summary>
    protected string TapAnswer(bool right) =>
        Run("tap Answer" + App.GetAvailableAnswers().FindIndex(answer => (answer == RightAnswer()) == right));

    /// <summary>Types a number on the on-screen keyboard and accepts it.</summary>
    protected string TypeAnswer(int answer)
    {
        foreach (var digit in answer.ToString())
            Run("tap OnNumberClicked" + digit);
        return Run("tap OnAccept");
    }

    /// <summary>Captures what the app prints (the device's calls) while the commands run.</summary>
    protected string Printed(params string[] commands)
    {
        var original = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            foreach (var command in commands)
                Run(command);
        }
        finally
        {
            Console.SetOut(original);
        }
        return printed.ToString();
    }

    protected static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

    protected static void SetSeries(int series) => App.GetAvailableOperations().ForEach(o => o.series = series);
}
