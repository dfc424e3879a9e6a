using System;
using System.IO;
using System.Text;

// output channel that writes to file, and uses CL output as an optional extra
internal class LogWriter : LogSinkBase
{
    // Maximum number of lines to keep buffered in memory.
    private const int MaxLines = 250;

    // Singleton.
    private static LogWriter instance;

    // Writer for the log file.
    private StreamWriter writer;

    // Whether to also write to an allocated console.
    private bool echoToConsole;

    // recent log text, for in-game console display
    private StringBuilder transcript = new StringBuilder();

    private LogWriter()
    {

        writer = Application.FileSystem.OpenWrite(StringTable.Get(7901));
        // Every write is flushed at once, so text already logged is in the file even if the
        // process ends without calling Release.
        writer.AutoFlush = true;
    }

    // Singleton.
    public static LogWriter Instance { get { if (instance == null) { instance = new LogWriter(); } return instance; } }

    public bool EnableConsoleEcho()
    {
        if (Application.HostConsole.Open())
        {
            // Echo turns on only after the host console opens; on failure the caller gets false
            // and output stays file-only.
            echoToConsole = true;
            return true;
        }

        return false;
    }

    public void Release()
    {
        Application.HostConsole.Close();
    }

    public void Write(string text)
    {
        writer.Write(text);
        AppendToTranscript(text);
        if (echoToConsole)
        {
            Console.Write(text);
        }
    }

    public void WriteError(string text)
    {
        writer.WriteLine(text);
        AppendToTranscript(text + StringTable.Get(20882));
        if (echoToConsole)
        {
            Console.WriteLine(text);
        }
    }

    public void NewLine()
    {
        WriteError(StringTable.Get(18));
    }

    /// <summary>
    /// This is the live builder, but trimming swaps in a new one, so a held reference stops seeing
    /// later text.
    /// </summary>
    public StringBuilder Transcript { get { return transcript; } }

    private void AppendToTranscript(string text)
    {
        transcript.Append(text);
        string content = transcript.ToString();
        string[] lines = content.Split(new char[]{'\n'});
        if (lines.Length > MaxLines)
        {
            // Keeps the newest MaxLines pieces: with 260 pieces it starts at index 10 and takes
            // 250.
            transcript = new StringBuilder(string.Join(StringTable.Get(20882), lines, lines.Length - MaxLines, MaxLines));
        }
    }
}
