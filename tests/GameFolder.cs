using System;
using System.IO;
using Xunit;

// Tests change the working folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs each test in a new game folder holding an empty scripts/ folder.
/// </summary>
public abstract class GameFolder : IDisposable
{
    private readonly string _previous = Directory.GetCurrentDirectory();
    private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    protected GameFolder()
    {
        Directory.CreateDirectory(Path.Combine(_folder, "scripts"));
        Directory.SetCurrentDirectory(_folder);
    }

    /// <summary>
    /// Returns what the action printed, that is what the host stand-in drew on screen.
    /// </summary>
    protected static string Screen(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return screen.ToString();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(_previous);
        Directory.Delete(_folder, true);
    }
}
